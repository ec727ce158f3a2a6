   /*
    * Declares shared enums for bets, device platform, multiplayer mode, bikes, extras, bike
    * categories and characters; every enum except BetType starts at 1, so 0 has no name.
    */
   using UnityEngine;
   namespace Constants
 {

public enum BetType
{
    /// <summary>
    /// Nothing is 0, the default value of a BetType.
    /// </summary>
    Nothing,
    BetMyCash,
    BetMyFeul,
    BetMyShield,
    /// <summary>
    /// BetMyShield is 3, so 4 and 5 have no name here.
    /// </summary>
    BetMyBike=6,
    MaintainLead=7
}
   
   public enum DeviceOSType
   {
     Iphone=1,
     Android
   } 
    
   public enum MultiplayerMode{
      Throw=1,
      Compete,
      P2P,
      Single
   }
   
    public enum BikeType{
      TheBeast=1,
      ThePhantom,
      TheRedPanther,
      TheDviner,
      BlackMagic
   }
   
   public enum Extras{
       Nos=1,
       Shield
   }
   
   public enum BikeCategories{
       Category1=1, Category2, Category3 ,Category4 , Category5
   }
   
   
   public enum CharacterType{
       Eecto=1,
       Endo,
       Meso,
       Girl
   }
}
