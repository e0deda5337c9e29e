/*
 * Declares the Soomla store economy: one fire currency, three currency packs and a lifetime no-ads
 * good bought with real money, and single-use power-ups priced in fire currency. Soomla reads the
 * economy through the five getter methods, so it learns of an item only when a getter returns it.
 * ScrollerController matches on the item ids declared here, and it uses the market product ids to
 * look up localized prices.
 */
using UnityEngine;
using Soomla.Store;
using Soomla;

/// <summary>
/// This class defines our game's economy, which includes virtual currencies,
/// goods, currency packs and categories.
/// </summary>
public class StoreAssets : IStoreAssets {
	
	/// <summary>
	/// see parent.
	/// </summary>
	public int GetVersion() {
		// Raise this number whenever the definitions below change; Soomla uses it to notice that
		// the store assets differ from the ones it saved.
		return 6;
	}
	
	/// <summary>
	/// see parent.
	/// </summary>
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{FIRE_CURRENCY};
	}

	/// <summary>
	/// see parent.
	/// </summary>
	public VirtualGood[] GetGoods() {
		// Lists all nine goods, mixing the market-bought NOADS with the currency-bought power-ups;
		// a good left out here stays unknown to Soomla even though its field exists.
		return new VirtualGood[]{DYNAMITE, BOOST, FUEL, ROCK,MEGABOOST,MEGADYNAMITE,MEGAFUEL,NOADS,BAKEDBEANS};
	}

	/// <summary>
	/// see parent.
	/// </summary>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{FIVE_THOUSAND_FIRE_PACK, TEN_THOUSAND_FIRE_PACK, FIFTEEN_THOUSAND_FIRE_PACK};
	}

	/// <summary>
	/// see parent.
	/// </summary>
	public VirtualCategory[] GetCategories() {
		// No categories are used, and an empty array is returned rather than null.
		return new VirtualCategory[]{};
	}
	
	/// <summary>
	/// Here we define our currencies.
	/// </summary>
	public static VirtualCurrency FIRE_CURRENCY = new VirtualCurrency(
		"Fire currency",                                           // name
		"Collect fires to buy items",										// description
		"currency_fire"                                            // item id
	);

	// Currency Packs

	public static VirtualCurrencyPack FIVE_THOUSAND_FIRE_PACK = new VirtualCurrencyPack(
		"5000 Fires",
		"This is a 5000 fires pack",
		"fires_5000",
		5000,                                                         
		FIRE_CURRENCY.ID,                                           
		new PurchaseWithMarket("5000fires", 0.99));

	/// <summary>
	/// Static fields are initialised in textual order, so FIRE_CURRENCY must stay above every field
	/// that reads FIRE_CURRENCY.ID, or that read would find null. The 1.99 here is the fallback
	/// price shown when the market gives no localized string.
	/// </summary>
	public static VirtualCurrencyPack TEN_THOUSAND_FIRE_PACK = new VirtualCurrencyPack(
		"10000 Fires",
		"This is a 10000 fires pack",
		"fires_10000",
		10000,                                                         
		FIRE_CURRENCY.ID,                                           
		new PurchaseWithMarket("10000fires", 1.99));

	/// <summary>
	/// Each pack adds its amount to the fire currency balance when bought, here 15000.
	/// </summary>
	public static VirtualCurrencyPack FIFTEEN_THOUSAND_FIRE_PACK = new VirtualCurrencyPack(
		"15000 Fires",
		"This is a 15000 fires pack",
		"fires_15000",
		15000,                                                         
		FIRE_CURRENCY.ID,                                           
		new PurchaseWithMarket("15000fires", 2.99));


	/// <summary>
	/// A lifetime good keeps a balance above zero once bought, and ScrollerController checks that
	/// balance under the id "no_ads" to hide the store row. Its market product id is "removeads".
	/// </summary>
	public static VirtualGood NOADS = new LifetimeVG(
		"No Ads",                                                    // name
		"No More Ads!",  				                    // description
		"no_ads",             
		new PurchaseWithMarket(
			new MarketItem("removeads", 0.99))
	);


	// GOODS
	public static VirtualGood DYNAMITE = new SingleUseVG(
	    "Dynamite",                                                    // name
		"Dynamites can blast walls apart",  				                    // description
		"dynamite_regular",             
	    new PurchaseWithVirtualItem(FIRE_CURRENCY.ID, 100)
		);

	/// <summary>
	/// The regular power-ups each cost 100 fire currency.
	/// </summary>
	public static VirtualGood BOOST = new SingleUseVG(
		"Boost",                                                     // name
		"Boost makes you invnincible and increases your speed",  	                      										// description
		"boost_regular",                 
		new PurchaseWithVirtualItem(FIRE_CURRENCY.ID, 100)
	);

	public static VirtualGood FUEL = new SingleUseVG(
		"Fuel",                                                    // name
		"Fuel magnetises all items towards you",  				                    // description
		"fuel_regular",             // item id
	    new PurchaseWithVirtualItem(FIRE_CURRENCY.ID, 100)
	);

	public static VirtualGood MEGADYNAMITE = new SingleUseVG(
		"Mega Dynamite",                                                    
		"Dynamites can blast walls apart",  				                    
		"dynamite_mega",
		new PurchaseWithVirtualItem(FIRE_CURRENCY.ID, 500)
		);

	/// <summary>
	/// The mega variants cost 500, five times their regular versions.
	/// </summary>
	public static VirtualGood MEGABOOST = new SingleUseVG(
		"Mega Boost",                                                     
		"Boost makes you invnincible and increases your speed",  	                      										                      
		"boost_mega",                 
		new PurchaseWithVirtualItem(FIRE_CURRENCY.ID, 500)
		);

	public static VirtualGood MEGAFUEL = new SingleUseVG(
		"Mega Fuel",                                                    
		"Fuel magnetises all items towards you",  				                    
		"fuel_mega",             
		new PurchaseWithVirtualItem(FIRE_CURRENCY.ID, 500)
		);

	/// <summary>
	/// Priced like the mega goods at 500.
	/// </summary>
	public static VirtualGood ROCK = new SingleUseVG(
		"Rock",                                                    // name
		"Rocks give you a second chance",  				                    // description
		"rock",             // item id
		new PurchaseWithVirtualItem(FIRE_CURRENCY.ID, 500)
		);

	/// <summary>
	/// At 400, the only good priced between the regular 100 and the 500 tier.
	/// </summary>
	public static VirtualGood BAKEDBEANS = new SingleUseVG(
		"Baked Beans",                                                     // name
		"Baked Beans reduce the speed of the fall",  	                      										// description
		"baked_beans",                 
		new PurchaseWithVirtualItem(FIRE_CURRENCY.ID, 400)
		);
}
