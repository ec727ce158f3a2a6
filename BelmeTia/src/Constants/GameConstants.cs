/*
 * Gathers the fixed values the game shares in one static holder: server endpoint addresses, the
 * key strings used to read and write data fields, header-style names, ready-made message texts,
 * and small integer tags. Nearly every member is const, so its value is copied into calling code
 * at compile time, and a change takes effect only in code recompiled against it. Four members are
 * plain static fields instead: HIGHEND_DEVICE, normalTimeScale and the two pvp endpoints. Any code
 * can reassign those at run time, and every reader sees the new value. REQUEST_TYPE holds one more
 * tag, numbered after this class's own.
 */
using UnityEngine;

namespace Constants
{
		public class GameConstants
		{
		 	/// <summary>
		 	/// Because this is const and set to true, every condition on it is fixed at compile
		 	/// time and always takes the debug path; switching it means editing this line and
		 	/// rebuilding.
		 	/// </summary>
		 	public const bool IsDebugBuild = true;
				/// <summary>
				/// Has no initialiser, so it reads false until some code assigns it; as a mutable
				/// static it is shared by the whole process.
				/// </summary>
				public static bool HIGHEND_DEVICE;
				/// <summary>
				/// Unity matches scene names given as strings exactly, so these values must stay
				/// identical to the names of the scenes they refer to.
				/// </summary>
				public const string STORE_SCENE = "Store";
				public const string GARAGE_SCENE = "Garage";
				public const string MAIN_SCENE = "MainMenu";
				public const string SETTING_SCENE = "SettingScene";
				public const string WORLDS_SCENE = "WorldSelection";
				public const string REGISTRATION_SCENE = "RegistrationScene";
				public const string GAMEPLAY_SCENE = "W1L1N";
				/// <summary>
				/// Each endpoint below repeats this address as a literal prefix rather than
				/// building on this constant, so moving to another host means editing every one of
				/// them.
				/// </summary>
				public const string GAME_DEV_URL = "https://game-server.example";
				public const string SELL_BIKES_URL =  //Endpoint to sell bikes
 "https://game-server.example/bike/sell";
				public const string GET_WORLDS_URL =  //Endpoint to get worlds
 "https://game-server.example/getworlds";
				public const string GET_BIKES_URL =  //Endpoint to get all bikes
 "https://game-server.example/getallbikes";
				public const string POST_SCORE_URL =  //Endpoint to post scores
 "https://game-server.example/post_score";
				public const string GAME_SIGNIN_URL =  //Endpoint for game signin
 "https://game-server.example/user/login";
				public const string GAME_SIGNUP_URL =  //Endpoint for game signup
 "https://game-server.example/user/signUp";
				public const string GAME_CONNECT_URL =  //Endpoint to check connectivity
 "https://game-server.example/gameConnect";
				public const string LEVEL_SCORE_URL =  //Endpoint to get level scores
 "https://game-server.example/getlevelScore";
				/// <summary>
				/// Holds the same address as LEVEL_SCORE_URL, so both names reach one endpoint; to
				/// separate them, only this literal needs to change.
				/// </summary>
				public const string LEVEL_LEADERBOARD_URL =  //Endpoint to get level leaderboard
 "https://game-server.example/getlevelScore";
				public const string PURCHASE_BIKES_URL =  //Endpoint to purchase bikes
 "https://game-server.example/bike/purchase";
				public const string UPDATE_USER_URL =  //Endpoint to update user
 "https://game-server.example/user/update_user";
				public const string GET_STORES_URL =  //Endpoint to get stores
 "https://game-server.example/getstores";
                /// <summary>
                /// Route paths are sent exactly as written, so any rewording of the text, even a
                /// single letter, changes which endpoint is called.
                /// </summary>
                public const string UPDATE_ACHIEVEMENT_URL = //Endpoint to add achievements
 "https://game-server.example/user/add_achivement";
                public const string GET_CHALLENGES =  //Endpoint to get live challenges
                         "https://game-server.example/get_challanges";
                public const string GET_MY_CHALLENGES =  //Endpoint to get my challenges
                         "https://game-server.example/my_challanges";
                public const string CHALLENGE_RESULT = //Endpoint to announce result of challenge
 "https://game-server.example/challanges_result";
                /// <summary>
                /// Unlike the endpoints above, this one and the next are static fields, not const.
                /// Both start with the same address, and writing to one leaves the other unchanged.
                /// </summary>
                public static string PVP_CHALLENGES = //Endpoint to get live pvp challenges
 "https://game-server.example/pvp_challange";
                public static string POST_PVP_CHALLENGE = //Endpoint to post pvp challenge
 "https://game-server.example/pvp_challange";
				/// <summary>
				/// From here on the values are key strings. What other code depends on is the
				/// quoted text, not the constant name, and several names differ from their text.
				/// </summary>
				public const string MESSAGE = "message";
				public const string STATUS_CODE = "status_code";
				public const string META_VERSION = "meta_version";
				public const string GAME_VERSION = "game_version";
				public const string DEVICE_TYPE = "device_type";
				public const string USER_EMAIL = "user_email";
				public const string USER_PASSWORD = "user_password";
				public const string WORLDS = "worlds";
				public const string WORLD_IS_NIGHT = "is_night";
				public const string IS_ACTIVE = "active";
				public const string WORLD_ID = "world_id";
				/// <summary>
				/// The _and and _ios suffixes pair platform variants of one entry; the same pairing
				/// recurs for world meta, bike assets, bike meta assets and store URLs.
				/// </summary>
				public const string WORLD_URL_AND = "world_url_and";
				public const string WORLD_URL_IOS = "world_url_ios";
				public const string WORLD_NAME = "world_name";
				public const string GAME_WORLDS = "game_worlds";
				public const string WORLD_REV = "world_revision";
				public const string WORLD_LEVELS = "world_levels";
				public const string WORLD_REQUIRED_GOLD = "world_required_gold";
				public const string WORLD_REQUIRED_SILVER = "world_required_silver";
				public const string WORLD_AST_VER = "world_asset_version";
				public const string ALL_WORLDS_REV = "all_worlds_revision";
				/// <summary>
				/// Named as UI asset URLs but holding the world_meta_url keys; search by the quoted
				/// text when tracing where these keys are used.
				/// </summary>
				public const string WORLD_UI_ASSET_URL_And = "world_meta_url_and";
				public const string WORLD_UI_ASSET_URL_IOS = "world_meta_url_ios";
				public const string LEVEL_ID = "level_id";
				public const string LEVEL_BEST_SCORE = "level_best_score";
				public const string LEVEL_URL = "level_url";
				public const string LEVEL_NAME = "level_name";
				/// <summary>
				/// The three time keys map by position: LEVEL_LOWERBOUND_TIME holds the
				/// first-position key, LEVEL_MID_TIME the second and LEVEL_UPPERBOUND_TIIME the
				/// third, so the lower bound pairs with first place.
				/// </summary>
				public const string LEVEL_MID_TIME = "level_second_position_time";
				public const string LEVEL_TIME_BOUND = "level_time_bound";
				public const string LEVEL_LOWERBOUND_TIME = "level_first_position_time";
				public const string LEVEL_UPPERBOUND_TIIME = "level_third_position_time";
				public const string USER = "user";
				public const string FB_ID = "fb_id";
				public const string USER_ID = "user_id";
				public const string USER_KEY = "user_key";
				public const string USER_NOS = "user_nos";
				public const string USER_FUEL = "user_fuel";
				public const string USER_NAME = "user_name";
				public const string USER_SCORE = "user_score";
				public const string USER_COINS = "user_coins";
				public const string USER_BUCKS = "user_bucks";
				public const string USER_BIKES = "user_bikes";
				public const string USER_REV = "user_revision";
				public const string USER_SHIELDS = "user_shields";
				public const string USER_AVATORs = "user_avators";
				public const string USER_IS_ACTIVE = "user_is_active";
				public const string USER_BIKE_SPACE = "user_bike_space";
				public const string USER_ACHIEVEMENT_STATE = "achivement_state";
				public const string EXTRAS = "extras";
				public const string EXTRA_DES = "extra_des";
				public const string EXTRA_TYPE = "extra_type";
				public const string BIKES = "bikes";
				public const string BIKE_ID = "bike_id";
				public const string BIKE_ON_BET = "on_bet";
				public const string BIKE_TYPE = "bike_type";
				public const string BIKE_NAME = "bike_name";
				/// <summary>
				/// Four bike stats (speed, boost time, switch speed, acceleration) each have a base
				/// key plus a _min and a _max key further down, twelve keys in all.
				/// </summary>
				public const string BIKE_SPEED = "bike_speed";
				public const string BIKE_SLOTS = "bike_slots";
				public const string BIKE_HAS_NOS = "bike_has_nos";
				public const string BIKE_CATEGORY = "bike_category";
				public const string BIKE_REVISION = "bike_revision";
				public const string BIKE_BOOST_TIME = "bike_boost_time";
				public const string BIKE_HAS_SHIELD = "bike_has_shield";
				public const string BIKE_AST_VER = "bike_asset_version";
				public const string BIKE_SWITCH_SPEED = "bike_switch_speed";
				public const string BIKE_ACCELERATION = "bike_acceleration";
				public const string BIKE_ASSETS_URL_IOS = "bike_assets_url_ios";
				public const string BIKE_ASSETS_URL_AND = "bike_assets_url_and";
				public const string BIKE_SPEED_MIN = "bike_speed_min";
				public const string BIKE_BOOST_TIME_MIN = "bike_boost_time_min";
				public const string BIKE_SWITCH_SPEED_MIN = "bike_switch_speed_min";
				public const string BIKE_ACCELERATION_MIN = "bike_acceleration_min";
				public const string BIKE_SPEED_MAX = "bike_speed_max";
				public const string BIKE_BOOST_TIME_MAX = "bike_boost_time_max";
				public const string BIKE_SWITCH_SPEED_MAX = "bike_switch_speed_max";
				public const string BIKE_ACCELERATION_MAX = "bike_acceleration_max";
				public const string BIKE_SELL_PRICE = "bike_sell_price";
				public const string BIKE_PRICE_COINS = "bike_price_coins";
				public const string BIKE_PRICE_BUCKS = "bike_price_bucks";
				public const string BIKE_SALE_PERCENTAGE = "bike_sale_percentage";
				public const string BIKE_META_ASSESTS_URL_AND = "bike_meta_assets_url_and";
				public const string BIKE_META_ASSESTS_URL_IOS = "bike_meta_assets_url_ios";
				public const string CHARS = "chars";
				public const string CHAR_TYPE = "char_type";
				public const string CHAR_NAME = "char_name";
				public const string CHAR_HELMETS = "char_helmets";
				public const string CHAR_JACKETS = "char_jackets";
				public const string CHAR_COSTUMES = "char_costumes";
				/// <summary>
				/// Has the same text as USER_SCORE, so either constant matches the same field when
				/// used as a key.
				/// </summary>
				public const string USERS_SCORES = "user_score";
				public const string CREATED_ON = "score_created_on";
				/// <summary>
				/// Each of these six keys has a header-style counterpart in the N_EB_ group below.
				/// </summary>
				public const string APP_ID = "app_id";
				public const string CHECKSUM = "checksum";
				public const string APP_TOKEN = "app_token";
				public const string TIMESTAMP = "timestamp";
				public const string APP_VERSION = "app_version";
				public const string DEVICE_PLATFORM = "device_platform";
                                                public const string N_SECRET_SALT = "YOUR_SECRET_SALT";
				public const string ID = "id";
				public const string NAME = "name";
				public const string STORES = "stores";
				public const string IOS_URL = "ios_url";
				public const string AND_URL = "and_url";
				public const string STORE_ITEMS = "items";
				public const string STORE_ID = "store_id";
				public const string STORE_NAME = "store_name";
				public const string STORE_REVISION = "store_revision";
				public const string STORE_ITEM_META_ASSETS = "meta_url";
				public const string ALL_STORE_REVISION = "all_store_revision";
				/// <summary>
				/// Header-style counterparts of the app id, token, checksum, timestamp, version and
				/// platform keys above, plus a user-key header that pairs with USER_KEY. N_EB_TOKEN
				/// carries the text APP-CODE, not TOKEN.
				/// </summary>
				public const string N_EB_APP_ID = "N-EB-APP-ID";
				public const string N_EB_TOKEN = "N-EB-APP-CODE";
				public const string N_EB_CHECKSUM = "N-EB-CHECKSUM";
				public const string N_EB_TIMESTAMP = "N-EB-TIMESTAMP";
				public const string N_EB_VERSION = "N-EB-APP-VERSION";
				public const string N_EB_HEADER_USER_KEY = "N-EB-USER-KEY";
				public const string N_EB_DEVICE_PLATFORM = "N-EB-DEVICE-PLATFORM";
				public const string WORLD_ASSET = "world_assets";
				/// <summary>
				/// Unlike its neighbours, this value is capitalised; C# string equality is
				/// case-sensitive, so it does not equal "fuel".
				/// </summary>
				public const string FUEL = "Fuel";
				public const string NOSS = "noss";
				public const string COINS = "coins";
				public const string BUCKS = "bucks";
				public const string SHIELD = "shield";
				public const string EVENTS = "events";
				public const string PRIZES = "prizes";
				public const string DESCRIPTION = "description";
                                public const string ACHIEVEMENT = "achievement";
				public const string ACHIEVEMENT_ID = "achivements_id";
				public const string ACHIEVEMENT_LIST = "achievement_list";
				public const string ACHIEVEMENT_REV = "achievement_revision";
				public const string ACHIEVEMENT_VALUE = "achivements_value";
				/// <summary>
				/// These three names are identical to their values, so each constant reads the same
				/// whether it is shown as a label or used as a key.
				/// </summary>
				public const string First_Attempt_First = "First_Attempt_First";
				public const string First_Attempt_Third = "First_Attempt_Third";
				public const string First_Attempt_Second = "First_Attempt_Second";
				public const string RACE = "race";
				public const string RACES = "races";
				public const string RACE_ID = "race_id";
				public const string BET_TYPE = "bet_type";
				/// <summary>
				/// Keys for a two-player race record: each player has an id, name, score and rank
				/// key, and WINNER_PLAYER_ID names the winner's id field.
				/// </summary>
				public const string PLAYER1_ID = "player1_id";
				public const string PLAYER1_NAME = "player1_name";
				public const string PLAYER1_SCORE = "player1_score";
				public const string PLAYER1_RANK = "player1_rank";
				public const string PLAYER2_ID = "player2_id";
				public const string PLAYER2_NAME = "player2_name";
				public const string PLAYER2_SCORE = "player2_score";
				public const string PLAYER2_RANK = "player2_rank";
				public const string WINNER_PLAYER_ID = "winner_player_id";
				/// <summary>
				/// Ready-made message texts. The \n escapes inside them place the line breaks, so
				/// where each message wraps is fixed by the string itself.
				/// </summary>
				public const string info_BikeSOLD = "Bike Sold";
				public const string info_signIn = "Please SignIn !";
				public const string info_other = "bad request";
				public const string info_DownloadFailer = "Download failer";
				public const string Info_NoBike = "You don't have any free bike";
				public const string info_UserAlreadyExist = "User already exist";
				public const string info_fuel = "Sorry\n you don't  have enough fuel";
				public const string info_BikeSpace = "sorry \n you don't have bike Space";
				public const string info_invalidEmailOrPass = "Email or Password is inValid";
				public const string info_notEnoughCoins = "sorry \n you don't have enough coins";
				public const string info_downloadnextWorldFirst = "Please download next world first";
				public const string info_signInToDownloadLevels = "Please SignIn to Download Levels";
				public const string info_internetConectivityProblem = "Failed\nInternet Connectivity error";
				public const string info_PurchasebikeDONE = "Congratulation\n you successfully purchased bike";
				public const string info_notApplicableForWorldCup = "Sorry\n You are not applicable for worldCup";
				public const string info_NetworkFailer_onStartgame = "No Internet connection\n Go to offline mode \n progress will be saved locally";
				/// <summary>
				/// Starts at 0.9f. As a plain static field, any code can change it at run time, and
				/// every reader sees the new value.
				/// </summary>
				public static float normalTimeScale = 0.9f;
				/// <summary>
				/// 200 is the HTTP success status, kept here so status checks compare against a
				/// named value.
				/// </summary>
				public const int SC_200 = 200;
				/// <summary>
				/// Integer tags 1 to 4 that label request kinds; being const ints, they can serve
				/// as case labels in a switch.
				/// </summary>
				public const int TAG_GET_CHALLANGES = 1;
				public const int TAG_POST_SCORE = 2;
				public const int TAG_CHALLENGE_USER = 3;
				public const int TAG_SINGLE_PLAY_RACE = 4;
    }
		public class REQUEST_TYPE
		{
				/// <summary>
				/// The value 5 continues after GameConstants' TAG_ values 1 to 4, so a tag from
				/// either class stays distinct when both are compared in one place.
				/// </summary>
				public const int CHALLENGE_RESULT_POST = 5;
    }
}
