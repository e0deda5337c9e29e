/*
 * Steers the player character from moveLeft and moveRight, which push the Rigidbody2D sideways and
 * tilt both the character and the main camera. When not moving, FixedUpdate eases both rotations
 * back toward upright and keeps the character near y 11.6. The tilt direction is reversed while
 * HitlerController reports an active boost.
 */
using UnityEngine;

public class HitlerMovementScript : MonoBehaviour {

    Rigidbody2D rigid;

    // continual force applied.
    public float forceApplied = 1100;

    // speed of rotation during left and right movements - creates spinning effect.
    public float rotationSpeed = 300;

    // toggle for mouse movement - display character in the x direction - default rotation speed.
    public bool moving;

    private HitlerController hitlerController;

    // Use this for initialization
    void Start()
    {
        rigid = gameObject.GetComponent<Rigidbody2D>();

        hitlerController = gameObject.GetComponent<HitlerController>();
    }

    /// <summary>
    /// Time.deltaTime here returns the fixed timestep, so the rotation and height corrections are
    /// per physics step.
    /// </summary>
    void FixedUpdate()
    {
        if (!moving)
        {
            // Compares the rotation quaternion's z component, not an angle. Its sign tells which
            // way the character leans, and each check turns it back at 200 degrees per second.
            if (transform.rotation.z < 0)
            {
                transform.Rotate(Vector3.forward * Time.deltaTime * 200);
            }
            if (transform.rotation.z > 0)
            {
                transform.Rotate(Vector3.back * Time.deltaTime * 200);

            }

            // The main camera is brought back the same way but more slowly, at 20 degrees per
            // second.
            if (Camera.main.transform.rotation.z < 0)
            {
                Camera.main.transform.Rotate(Vector3.forward * Time.deltaTime * 20);
            }
            if (Camera.main.transform.rotation.z > 0)
            {
                Camera.main.transform.Rotate(Vector3.back * Time.deltaTime * 20);

            }

            // The two height bands overlap between 11.5 and 11.7. For example, at y 11.6 both
            // moves apply and cancel; at y 12 only the downward 10 units/s applies; at y 11 only
            // the upward one does.
            if (transform.position.y > 11.5)
            {
                // position y should be  11.6 from the floor.
                transform.Translate(Vector3.down * 10 * Time.deltaTime);
            }

            if (transform.position.y < 11.7)
            {
                // position y should be  11.6 from the floor.
                transform.Translate(Vector3.up * 10 * Time.deltaTime);
            }

        }



    }

    /// <summary>
    /// The force is added on each call, so holding a direction accumulates velocity.
    /// </summary>
    public void moveLeft()
    {
        rigid.AddForce(new Vector2(-forceApplied, 0));



        // During a boost the lean is reversed. The 0.2 limit on the quaternion's z component
        // corresponds to roughly 23 degrees of tilt.
        if (hitlerController.inPowerUp)
        {
            if (transform.rotation.z > -0.2)
            {
                transform.Rotate(Vector3.back * Time.deltaTime * rotationSpeed);
            }

            if (Camera.main.transform.rotation.z > -0.2)
            {
                Camera.main.transform.Rotate(Vector3.back * Time.deltaTime * 30);
            }
        } else
        {
            if (transform.rotation.z < 0.2)
            {
                transform.Rotate(Vector3.forward * Time.deltaTime * rotationSpeed);
            }

            if (Camera.main.transform.rotation.z < 0.2)
            {
                Camera.main.transform.Rotate(Vector3.forward * Time.deltaTime * 30);
            }
        }
    }

    /// <summary>
    /// This is the mirror of moveLeft: a positive x force, with lean directions and limits swapped.
    /// </summary>
    public void moveRight()
    {
        rigid.AddForce(new Vector2(forceApplied, 0));

        if (hitlerController.inPowerUp)
        {
            if (transform.rotation.z < 0.2)
            {
                transform.Rotate(Vector3.forward * Time.deltaTime * rotationSpeed);
            }

            if (Camera.main.transform.rotation.z < 0.2)
            {
                Camera.main.transform.Rotate(Vector3.forward * Time.deltaTime * 30);
            }
        } else
        {
            if (transform.rotation.z > -0.2)
            {
                transform.Rotate(Vector3.back * Time.deltaTime * rotationSpeed);
            }


            if (Camera.main.transform.rotation.z > -0.2)
            {
                Camera.main.transform.Rotate(Vector3.back * Time.deltaTime * 30);
            }
        }
    }

}
