/*
 * Holds one bike's catalogue data as read from a JSON object: asset URLs for Android and iOS,
 * stats as min and max pairs, and prices. The parameterless constructor leaves every field at its
 * default. The JsonData constructor fills every field except onBet, and sets HasNos and HasShield
 * to false whatever the data holds.
 */
using System;
using LitJson;

public class BikeModel: EBModel 
{
	#region Fields
    public string UrlAnd;
    public string UrlIos;
	public string Name;
	public string Type;
	public string Id;
	public int Slots;
	public bool HasNos;
	public bool HasShield;
	public int SpeedMax;
	public int SpeedMin;
	public int BoostTimeMin;
	public int BoostTimeMax;
	public int SwitchSpeedMin;
	public int SwitchSpeedMax;
	public int AccelerationMin;
	public int AccelerationMax;
    public int BikeAssetVersion;
    public int BikeSellPrice;
    public int BikePriceCoins;
    public int BikePricesBucks;
    public int BikeSalePercentage;
    public string BikeMetaAssestsUrlAnd;
    public string BikeMetaAssestsUrlIos;
    public int onBet;
    #endregion

    #region Constructors

    public BikeModel()
    { 
    }
    /// <summary>
    /// Most keys are read with LitJson's explicit casts, which throw when the key holds a different
    /// JSON type. So a bike record whose numeric field arrives as a string makes the whole
    /// constructor fail.
    /// </summary>
    public BikeModel(JsonData bikesData)
    {
        Id = bikesData["bike_id"].AsString();
		Slots = (int)bikesData["bike_slots"];
		Name = (string)bikesData["bike_name"];
		UrlAnd = (string)bikesData["bike_assets_url_and"];
        UrlIos = (string)bikesData["bike_assets_url_ios"];
        BikeAssetVersion = (int)bikesData["bike_asset_version"];
		// HasNos and HasShield are not read from the data; every bike parsed here starts with both
		// off.
		HasNos = false;
		Type = (string)bikesData["bike_type"];
		HasShield = false;
		SpeedMin = (int)bikesData["bike_speed_min"];
		BoostTimeMin = (int)bikesData["bike_boost_time_min"];
		SwitchSpeedMin = (int)bikesData["bike_switch_speed_min"];
		AccelerationMin = (int)bikesData["bike_acceleration_min"];
		SpeedMax = (int)bikesData["bike_speed_max"];
		BoostTimeMax = (int)bikesData["bike_boost_time_max"];
		SwitchSpeedMax = (int)bikesData["bike_switch_speed_max"];
		AccelerationMax = (int)bikesData["bike_acceleration_max"];
        BikeSellPrice = (int)bikesData["bike_sell_price"];
        BikePriceCoins = (int)bikesData["bike_price_coins"];
        BikePricesBucks = (int)bikesData["bike_price_bucks"];
        BikeSalePercentage = (int)bikesData["bike_sale_percentage"];
        BikeMetaAssestsUrlAnd = (string)bikesData["bike_meta_assets_url_and"];
        BikeMetaAssestsUrlIos = (string)bikesData["bike_meta_assets_url_ios"];
    }
    #endregion
  
}
