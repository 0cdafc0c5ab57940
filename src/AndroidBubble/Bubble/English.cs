/*
 * Holds the English interface text as public string fields, one field per caption, tip or message.
 * Several messages are split into numbered fragments (BuySuccess_1 to _4, the TipsHelpUp and
 * TipsHelpDown pairs, UnlockTips_1 to _4) that stop or start mid-sentence. Such fragments read
 * correctly only when a caller joins them in order, with values placed where a sentence breaks
 * off.
 */
using Newtonsoft.Json.Linq;

namespace AndroidBubble.Bubble
{
    /// <summary>
    /// The strings are ordinary instance fields, not constants, so each English object carries its
    /// own copy and any field can be reassigned at run time.
    /// </summary>
    class English
    {        
        //English

        public string Coins = "Coins";


        public string NO_Network = "Please check your network.";

        public string Failure_Get_Catalogue = "Failed to get shopping catalogue.";
                
        public string Button_BuyMore = "Buy More";
        /// <summary>
        /// BuySuccess_2 and BuySuccess_3 bracket a gap where an amount fits, e.g. "You have got"
        /// 100 "coins.".
        /// </summary>
        public string BuySuccess_1 = "Congratulations";
        public string BuySuccess_2 = "You have got";
        public string BuySuccess_3 = "coins.";
        public string BuySuccess_4 = "OK";        

        public string Tips_AddEnergy = "Refill to 5 for";
        public string Tips_Baida = "Can be eliminated by any bubble.";
        public string Tips_Checkin = "Check in";
        public string Tips_ChoosePro = "Choose the boosts in this level.";
        public string Tips_Coin = "NEED COINS";
        public string Tips_EarnCoins = "Earn Coins";
        public string Tips_Energy = "NEED ENERGY";
        public string Tips_FreeCoins_1 = "Congratulations!";
        public string Tips_FreeCoins_2 = "you earned";
        public string Tips_FreeCoins_3 = "free coins successfully!";
        public string Tips_HaveEnergy = "You have";
        public string Tips_Line1 = "Extends your aim, which helps your";
        public string Tips_Line2 = "accuracy.";      
        public string Tips_MoreCoin = "NEED MORE COINS";
        public string Tips_MoreCoins = "more coins.";
        public string Tips_Need = "need";
        public string Tips_NextEnergy = "+ 1 in :";
        public string Tips_NotEnough = "Sorry,your coins are not enough.";
        public string Tips_SelectScene = "Select a continent to begin.";
        public string Tips_Store = "Stroe";
        public string Tips_Zhadan = "Blow up the bubbles around the bomb.";

        public string TipsCongratulations1 = "You have unlocked";
        public string TipsCongratulations2 = "a new scene.";

        /// <summary>
        /// Each TipsHelpDown_n finishes the sentence begun by TipsHelpUp_n, e.g. TipsHelpUp_1 plus
        /// TipsHelpDown_1 reads "Tap where you want to shoot your bubble."; the leading spaces are
        /// part of the text.
        /// </summary>
        public string TipsHelpDown_1 = "  shoot your bubble.";
        public string TipsHelpDown_2 = "color to pop them.";
        public string TipsHelpDown_3 = "the bubble.";
        public string TipsHelpDown_4 = "popping.";
        public string TipsHelpDown_5 = "bubble can clear it.";
        public string TipsHelpDown_6 = "other bubble.";

        public string TipsHelpUp_1 =   "    Tap where you want to";
        public string TipsHelpUp_2 =   "  Match three with the same";
        public string TipsHelpUp_3 =   "Click the Roundy to change";
        /// <summary>
        /// Entries 4 to 6 begin with a colon, so they read as continuations of something shown
        /// before them.
        /// </summary>
        public string TipsHelpUp_4 =   ": Give gold reward after";
        public string TipsHelpUp_5 =   ": Only boom or lighting";
        public string TipsHelpUp_6 =   ": Can be popped by any";

        /// <summary>
        /// UnlockTips_3 ends with a space and UnlockTips_4 begins with one, so a coin price can sit
        /// between them without extra padding.
        /// </summary>
        public string UnlockTips_1 = "Need 120";
        public string UnlockTips_2 = "in previous";
        public string UnlockTips_3 = "continent to unlock, or need ";
        public string UnlockTips_4 = " coins to unlock.";
    }
}
