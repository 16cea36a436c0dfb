/*
 * Holds the compile-time constants shared across the card games: texts, animation easing and
 * timing, deck and pile sizes, score deltas, game-service IDs, storage keys, store links and font
 * names. Every member is const, so the class has no state. Each value is copied into the code that
 * uses it when that code is compiled.
 */
using UnityEngine;

public static class CONSTANTS
{
    public const float DRAG_VERTICAL_OFFSET = 0.5f;
    public const string VICTORY_TEXT = "You Won!";
    public const string GAME_OVER_TEXT = "You Lost!";

    /// <summary>
    /// These can be const because iTween.EaseType is an enum; a field of a class type could not be
    /// declared const.
    /// </summary>
    public const iTween.EaseType CARD_FLIP_EASE_TYPE = iTween.EaseType.easeInElastic;
    public const iTween.EaseType CARD_MOVE_EASE_TYPE = iTween.EaseType.linear;

    public const int CARD_FONT_ORIENTATION_DIFFERENCE = 6;
    /// <summary>
    /// Both of these times are zero, unlike the nonzero solitaire and spider snap times further
    /// down.
    /// </summary>
    public const float CARD_SNAP_TO_STACK_TIME = 0f;
    public const float CARD_SNAP_TO_ANIM_TIME = 0f;

    /// <summary>
    /// This default font text is shorter than FONT_HELVETICA's value at the end of the class, so
    /// the two strings cannot stand in for each other where the exact text is matched.
    /// </summary>
    public const string CARD_DEFAULT_FONT = "Helvetica";
    public const string CARD_DEFAULT_BACKGROUND = "BlueFeltRoyal";
    public const string CARD_DEFAULT_BACK = "Blue";
    public const string CARD_DEFAULT_STYLE = "New";

    public const string CARD_ACE_ASSET = "Ace";
    public const string CARD_KING_ASSET = "King";
    public const string CARD_QUEEN_ASSET = "Queen";
    public const string CARD_JACK_ASSET = "Jack";

    public const string CARD_GENERIC_ASSET = "Generic";

    /// <summary>
    /// 52 minus the 24 stock cards leaves 28, which equals 1+2+3+4+5+6+7, the triangular count for
    /// seven tableau piles. The four foundations give one pile for each 13-card suit.
    /// </summary>
    public const int SOLITAIRE_DECK_SIZE = 52;
    public const int SOLITAIRE_STOCK_PILE_SIZE = 24;
    public const int SOLITAIRE_TABLEAU_PILES_AMOUNT = 7;
    public const int SOLITAIRE_FOUNDATION_PILES_AMOUNT = 4;

    /// <summary>
    /// The hint interval equals the snap time at 0.2, and the draw and stock transfer times are
    /// each half of that.
    /// </summary>
    public const float SOLITAIRE_SNAP_TIME = 0.2f;
    public const float SOLITAIRE_HINT_INTERVAL = 0.2f;
    public const float SOLITAIRE_TO_STOCK_TIME = 0.1f;
    public const float SOLITAIRE_TO_DRAW_TIME = 0.1f;

    /// <summary>
    /// Positive values add to the score and negative ones subtract from it. A card scored at +10 on
    /// reaching a foundation and then at -15 on leaving it nets -5.
    /// </summary>
    public const int SOLITAIRE_TO_FOUNDATION_SCORE = 10;
    public const int SOLITAIRE_TO_TABLEAU_SCORE = 5;
    public const int SOLITAIRE_REVEAL_SCORE = 5;
    public const int SOLITAIRE_FROM_FOUNDATION_SCORE = -15;
    /// <summary>
    /// A recycle penalty of -100 cancels the gain from ten foundation moves at +10 each.
    /// </summary>
    public const int SOLITAIRE_RECYCLE_DECK_SCORE = -100;

    public const int SPIDER_STANDARD_MAP_INDEX = 0;
    public const int SPIDER_COMPACT_MAP_INDEX = 1;

    /// <summary>
    /// 104 cards are two 52-card sets. After the 50-card stock, 54 cards remain for ten tableau
    /// piles. 104 divided by 13 gives the 8 foundation piles.
    /// </summary>
    public const int SPIDER_DECK_SIZE = 104;
    public const int SPIDER_STOCK_PILE_SIZE = 50;
    public const int SPIDER_TABLEAU_PILES_AMOUNT = 10;
	public const int SPIDER_FOUNDATION_PILES_AMOUNT = 8;

    /// <summary>
    /// As a worked example with these values, a start of 500, then 120 moves at -1 and 8 clears at
    /// +100, totals 500 - 120 + 800 = 1180.
    /// </summary>
    public const int SPIDER_START_SCORE = 500;
    public const int SPIDER_MOVE_SCORE = -1;
    public const int SPIDER_CLEAR_SCORE = 100;
    public const float SPIDER_FOUNDATION_SNAP_TIME = 0.5f;
    public const float SPIDER_TABLEAU_SNAP_TIME = 0.3f;

    //Google Achivements
    public const string SCENE_SOLITAIRE = "Solitaire";
    public const string SCENE_SPIDER = "Spider";

    /// <summary>
    /// Leaderboard IDs are opaque strings used as-is. The solitaire pair shares one prefix and the
    /// three spider IDs share another.
    /// </summary>
    public const string SOLITAIRE_LEADERBOARD_ID_DRAW1_HIGHEST_SCORE = "CgkI7r2drckCEAIQHQ";
    public const string SOLITAIRE_LEADERBOARD_ID_DRAW3_HIGHEST_SCORE = "CgkI7r2drckCEAIQHg";

    public const string SPIDER_LEADERBOARD_ID_1SUIT_HIGHEST_SCORE = "CgkI0-yBo6IZEAIQFg";
    public const string SPIDER_LEADERBOARD_ID_2SUIT_HIGHEST_SCORE = "CgkI0-yBo6IZEAIQFw";
    public const string SPIDER_LEADERBOARD_ID_4SUIT_HIGHEST_SCORE = "CgkI0-yBo6IZEAIQGA";

    /// <summary>
    /// The solitaire achievement IDs share the same prefix as the solitaire leaderboards, and the
    /// spider block below shares the spider prefix. The ordinal in each constant name orders the
    /// entries within a group.
    /// </summary>
    public const string SOLITAIRE_ACHIVEMENT_ID_01_WIN_3_IN_A_ROW = "CgkI7r2drckCEAIQCg";
    public const string SOLITAIRE_ACHIVEMENT_ID_02_WIN_5_IN_A_ROW = "CgkI7r2drckCEAIQCw";
    public const string SOLITAIRE_ACHIVEMENT_ID_03_WIN_10_IN_A_ROW = "CgkI7r2drckCEAIQDA";
    public const string SOLITAIRE_ACHIVEMENT_ID_04_WIN_25 = "CgkI7r2drckCEAIQDQ";
    public const string SOLITAIRE_ACHIVEMENT_ID_05_WIN_50 = "CgkI7r2drckCEAIQDg";
    public const string SOLITAIRE_ACHIVEMENT_ID_06_WIN_100 = "CgkI7r2drckCEAIQDw";
    public const string SOLITAIRE_ACHIVEMENT_ID_07_WIN_500 = "CgkI7r2drckCEAIQEA";
    public const string SOLITAIRE_ACHIVEMENT_ID_08_WIN_WITHOUT_UNDO = "CgkI7r2drckCEAIQEQ";
    public const string SOLITAIRE_ACHIVEMENT_ID_09_PLAY_100 = "CgkI7r2drckCEAIQEg";
    public const string SOLITAIRE_ACHIVEMENT_ID_10_PLAY_500 = "CgkI7r2drckCEAIQEw";
    public const string SOLITAIRE_ACHIVEMENT_ID_11_PLAY_1000 = "CgkI7r2drckCEAIQFA";
    public const string SOLITAIRE_ACHIVEMENT_ID_12_PLAY_5000 = "CgkI7r2drckCEAIQFQ";
    public const string SOLITAIRE_ACHIVEMENT_ID_13_WIN_10_WITHOUT_HINTS = "CgkI7r2drckCEAIQFg";
    public const string SOLITAIRE_ACHIVEMENT_ID_14_WIN_IN_100_MOVES = "CgkI7r2drckCEAIQFw";
    public const string SOLITAIRE_ACHIVEMENT_ID_15_WIN_IN_5_MINS = "CgkI7r2drckCEAIQGA";
    public const string SOLITAIRE_ACHIVEMENT_ID_16_WIN_IN_2_MINS = "CgkI7r2drckCEAIQGQ";
    public const string SOLITAIRE_ACHIVEMENT_ID_17_WIN_1_CARD_DRAW = "CgkI7r2drckCEAIQGg";
    public const string SOLITAIRE_ACHIVEMENT_ID_18_WIN_3_CARD_DRAW = "CgkI7r2drckCEAIQGw";

    public const string SPIDER_ACHIVEMENT_ID_01_HATCHLING = "CgkI0-yBo6IZEAIQAQ";
    public const string SPIDER_ACHIVEMENT_ID_02_ARACHNID = "CgkI0-yBo6IZEAIQAg";
    public const string SPIDER_ACHIVEMENT_ID_03_MOTHER_SPIDER = "CgkI0-yBo6IZEAIQAw";
    public const string SPIDER_ACHIVEMENT_ID_04_WEB_SPINNER = "CgkI0-yBo6IZEAIQBA";
    public const string SPIDER_ACHIVEMENT_ID_05_SPIDER_STRATEGIST = "CgkI0-yBo6IZEAIQBQ";
    public const string SPIDER_ACHIVEMENT_ID_06_CENTURY_CLUB = "CgkI0-yBo6IZEAIQBg";
    public const string SPIDER_ACHIVEMENT_ID_07_500_CLUB = "CgkI0-yBo6IZEAIQBw";
    public const string SPIDER_ACHIVEMENT_ID_08_APPRENTICE = "CgkI0-yBo6IZEAIQCA";
    public const string SPIDER_ACHIVEMENT_ID_09_JOURNEYMAN = "CgkI0-yBo6IZEAIQCQ";
    public const string SPIDER_ACHIVEMENT_ID_10_ARTISAN = "CgkI0-yBo6IZEAIQCg";
    public const string SPIDER_ACHIVEMENT_ID_11_MASTER_ARACHNOLOGIST = "CgkI0-yBo6IZEAIQCw";
    public const string SPIDER_ACHIVEMENT_ID_12_WINNING_STREAK = "CgkI0-yBo6IZEAIQDA";
    public const string SPIDER_ACHIVEMENT_ID_13_NO_HELP_NEEDED = "CgkI0-yBo6IZEAIQDQ";
    public const string SPIDER_ACHIVEMENT_ID_14_NO_MISTAKES = "CgkI0-yBo6IZEAIQDg";
    public const string SPIDER_ACHIVEMENT_ID_15_SPIDER_MASTER = "CgkI0-yBo6IZEAIQDw";

    //Statistics keys
    public const string SETTINGS_ADS_ENABLED = "AdsEnabled";
    /// <summary>
    /// Lookups with these keys match the string values, not the constant names. Editing a value's
    /// text means data written under the old text is no longer found through that key.
    /// </summary>
    public const string SETTINGS_CARD_SIZE = "CardSize";
    public const string SETTINGS_FONT_SIZE = "FontSize";
    public const string SETTINGS_LANDSCAPE_COMPACT = "LandscapeCompact";
    public const string SETTINGS_NUMBER_OF_SUITS = "NumberOfSuits";
    public const string SETTINGS_DRAW_NUMBER = "DrawNumber";
    public const string SETTINGS_DECK_IS_RIGHT = "DeckIsRight";
    public const string SETTINGS_SCORING_ENABLED = "ScoringEnabled";

    /// <summary>
    /// The stored texts do not always follow the constant names. For example, the round-types key
    /// reads "Win" where its name says "Won", so callers should use the constants rather than
    /// retyping the words.
    /// </summary>
    public const string GAME_STATS_ROUNDS_WON = "RoundsWon";
    public const string GAME_STATS_ROUNDS_PLAYED = "RoundsPlayed";
    public const string GAME_STATS_ROUNDS_WON_IN_A_ROW = "RoundsWonInARow";
    public const string GAME_STATS_ROUND_TYPES_WON_IN_A_ROW = "RoundTypesWinInARow";
    public const string GAME_STATS_ROUNDS_WON_WITHOUT_UNDO = "RoundsWonWithoutUndo";
    public const string GAME_STATS_ROUNDS_WON_WITHOUT_HINT = "RoundsWonWithoutHint";
    public const string GAME_STATS_DID_WIN_LAST_ROUND = "DidWinLastRound";

    /// <summary>
    /// Save-game keys follow the same rule: their string values are what stored data is matched
    /// against.
    /// </summary>
    public const string SAVE_GAME_CARDS_INFO = "CardsInfo";
    public const string SAVE_GAME_DECK_SEED = "DeckSeed";
    public const string SAVE_GAME_SCORE = "Score";
    public const string SAVE_GAME_TIME = "Time";
    public const string SAVE_GAME_MOVES = "Moves";
    public const string SAVE_GAME_DRAW_NUM = "DrawNum";

    /// <summary>
    /// Store page links come in Android and iOS pairs, one pair for each listed game.
    /// </summary>
    public const string URL_REPORT_BUG = "http://alrofengames.com/support";

    public const string URL_SPIDER_ANDROID = "https://play.google.com/store/apps/details?id=com.alrofen.spider&hl=en";
    public const string URL_SPIDER_IOS = "https://itunes.apple.com/us/app/spider-solitaire-classic/id362890121?ls=1&mt=8";

    public const string URL_SOLITAIRE_ANDROID = "https://play.google.com/store/apps/details?id=com.alrofen.solitaire";
    public const string URL_SOLITAIRE_IOS = "https://itunes.apple.com/us/app/solitaire-classic/id341089820?ls=1&mt=8";

    public const string URL_FREECELL_ANDROID = "https://play.google.com/store/apps/details?id=com.alrofen.freecell";
    public const string URL_FREECELL_IOS = "https://itunes.apple.com/us/app/free-cell-classic/id364502845?ls=1&mt=8";

    public const string URL_THREEPEAKS_ANDROID = "https://play.google.com/store/apps/details?id=com.alrofen.threePeaksFree";
    public const string URL_THREEPEAKS_IOS = "https://itunes.apple.com/us/app/three-peak-solitaire/id358615490?mt=8";

    public const string URL_WAR_ANDROID = "https://play.google.com/store/apps/details?id=com.alrofen.unitywar";
    public const string URL_WAR_IOS = "https://itunes.apple.com/us/app/war-the-card-game/id417733579?ls=1&mt=8";

    /// <summary>
    /// Font face names used as lookup text. Each value must match the target font's name exactly.
    /// </summary>
    public const string FONT_HELVETICA = "HelveticaNeueLTStd-Roman";
    public const string FONT_COCHIN = "Cochin";
    public const string FONT_HANDWRITTEN = "Marker Felt";
    public const string FONT_TYPEWRITER = "AmericanTypewriter";
}
