/*
 * Runs setup and bookkeeping for one match scene. The coroutine Start loads the chosen map
 * additively and waits for that map's LevelController. It then instantiates a game-mode prefab
 * whose GameFlowController supplies player and follower counts and spawn rules, and places chests,
 * the local player, bots and followers in that order before raising OnInitialized. Static fields
 * carry the mode, map and extra-follower count between scenes, while instance lists track spawned
 * players, followers, chests and every registered GameObject. The flow controller's started and
 * ended events drive StartGame and EndGame, and OnDestroy saves progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using TMPro;
using Five;
using Albeza;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Follower
{
    /// <summary>
    /// Derives from SceneSingleton, and OnDestroy chains to the base before its own cleanup. Static
    /// fields outlive any instance, so the mode, map and pending follower bonus persist across
    /// scene reloads. Lists, flags and speeds are rebuilt by each instance's Start.
    /// </summary>
    public class GameController : SceneSingleton<GameController>
    {
        /// <summary>
        /// Values are numbered in declaration order, so the integer stored under user_game_mode
        /// maps Classic to 0, Solo to 1, Stay to 2 and NULL to 3. Start picks its own prefab only
        /// for Solo and Stay; Classic, NULL and any out-of-range integer share the classic prefab.
        /// </summary>
        public enum GameMode
        {
            Classic, Solo, Stay, NULL
        }

        /// <summary>
        /// Start writes this from preferences and EndGame reads it to keep Solo wins out of the win
        /// counter. Because it is static, it still holds the previous match's mode until Start
        /// reassigns it.
        /// </summary>
        public static GameMode gameMode;
        /// <summary>
        /// Scene name that Start loads additively on top of this scene. When the stored name cannot
        /// be loaded, it is replaced by the first remote map entry and written back to preferences.
        /// </summary>
        public static string gameMap;
        /// <summary>
        /// Extra followers handed to the local player after every player's starters are assigned,
        /// one per unit. Start counts it down to zero and then zeroes it again, so a value survives
        /// only until the next match consumes it.
        /// </summary>
        public static int additionalFollowerCount;

        /// <summary>
        /// Template for the chests Start places, at most five. Each copy is scaled to twice unit
        /// size and wired to OnPlayerCollideWithChest.
        /// </summary>
        [Header("GAME COMPONENTS")]
        public GameObject chestPrefab;

        /// <summary>
        /// Rotated about its vertical axis by the same yaw as the randomized POV, so the lighting
        /// turns with the view.
        /// </summary>
        public Transform directionalLight;

        /// <summary>
        /// Raised once, at the very end of Start, after players, bots and all follower assignments
        /// exist; OnDestroy removes every listener.
        /// </summary>
        public UnityEvent OnInitialized = new UnityEvent();

        /// <summary>
        /// Yaw-only rotation that RandomizePOV picks from 0, 90, 180 or 270 degrees. The camera,
        /// touch input, player meshes and follower meshes are all oriented from it. When the flow
        /// does not randomize, it keeps the field's default value.
        /// </summary>
        public Quaternion POV { get { return pov; } }
        /// <summary>
        /// Local human player; null until Start has spawned it.
        /// </summary>
        public Player CurrentPlayer { get { return player; } }
        /// <summary>
        /// Equipped cosmetic id, read in Start after the unlock check. It therefore names either an
        /// unlocked item or the cosmetic_1 value written by that check.
        /// </summary>
        public string CurrentPlayerSkinId { get; set; }
        public string CurrentPlayerColorId { get; set; }
        /// <summary>
        /// Holds the local player at index 0, followed by bots in spawn order; null before Start
        /// creates the list.
        /// </summary>
        public List<Player> AllPlayers { get { return allPlayers; } }
        /// <summary>
        /// Every follower created by SpawnFollowers, in creation order. Start scans it from the
        /// front for followers that have no leader.
        /// </summary>
        public List<FollowerComponent> AllFollowers { get { return allFollowers; } }
        /// <summary>
        /// Game-mode controller taken from the instantiated prefab. It stays null until Start
        /// resumes after the map scene loads, which is why the count properties check it.
        /// </summary>
        public GameFlowController GetFlow { get { return flow; } }
        public GameMode CurrentGameMode { get { return gameMode; } }
        public bool GameStarted { get { return gameStarted; } }
        public bool GameEnded { get { return gameEnded; } }
        /// <summary>
        /// Delegates to the flow, but returns 0 while flow is still null, so callers can read it
        /// during the frames Start spends waiting for the map.
        /// </summary>
        public int TotalFollowers 
        { 
            get 
            { 
                if (flow == null) 
                {
                    return 0;
                }
                return flow.TotalFollowers(); 
            }
        }
        /// <summary>
        /// Same null guard as TotalFollowers: 0 until the flow exists, then the flow's player
        /// count. That count sizes the spawn positions, the bot count and allPlayers.
        /// </summary>
        public int TotalPlayers
        {
            get
            {
                if (flow == null)
                {
                    return 0;
                }
                return flow.TotalPlayers();
            }
        }
        /// <summary>
        /// Base speed from the player_speed remote variable, read once in Start; 0 before that.
        /// </summary>
        public float PlayerBaseSpeed { get { return playerBaseSpeed; } }
        /// <summary>
        /// Follower base speed; Start also uses it as the launch speed that sends starter followers
        /// toward their leader.
        /// </summary>
        public float FollowerBaseSpeed { get { return followerBaseSpeed; } }
        /// <summary>
        /// Becomes true when any chest reports a player collision; this class never sets it back to
        /// false.
        /// </summary>
        public bool ShouldShowChest { get { return shouldShowChest; } }
        
        /// <summary>
        /// Pool of display names for bots. Each bot draws a random index and that entry is removed,
        /// so an entry is used at most once per instance. The pool needs at least one entry per
        /// bot, and since it is an instance field, each new controller starts from the full list.
        /// </summary>
        private List<string> allBotNames = new List<string>()
            {
                "TheDashingGamer", "gamePeriodic", "Maniacalgame", "Gruesomegame", "Capablegame", "Swelteringgame", "Squaregame", "Alluringgame", "Materialisticgame", "Scatteredgame",
                "Lategame", "Woodengame", "Importantgame", "Uninterestedman", "Tenman", "Parchedman", "Obsceneman", "Averageman", "Blue-eyedman", "Fluffyman",
                "Tiredman", "Clearman", "Swankyman", "Tallman", "Presentman", "Luxuriantman", "Deeplyman", "Manyman", "Illman", "Vagabondman",
                "Happyman", "Gleamingman", "Fearfulman", "Thirstyman", "Quietman", "Woozyman", "Habitualman", "Uptightman", "Nostalgicman", "Difficultman",
                "Paltryman", "Garrulousman", "Rigidman", "Puzzledman", "Waitingman", "Immenseman", "Tenderman", "Tightman", "Incompetentman", "Familiarman",
                "Handsomelygirl", "Mushygirl", "Materialgirl", "Optimalgirl", "Omniscientgirl", "Crowdedgirl", "Seriousgirl", "Depressedgirl", "Lethalgirl", "Haplessgirl",
                "Adhocgirl", "Coolgirl", "Victoriousgirl", "Fullgirl", "Awaregirl", "Devilishgirl", "Gloriousgirl", "Amusinggirl", "Valuablegirl", "Naughtygirl",
                "Cowardlygirl", "Sharpgirl", "Actuallygirl", "Madlygirl", "Languidgirl", "Ninegirl", "High-pitchedgirl", "Generalgirl", "Deadpangirl", "Hushedgirl",
                "Thirdgirl", "Biggirl", "Hulkinggirl", "Screechingboy", "Moaningboy", "Thankfulboy", "Typicalboy", "Consciousboy", "Succinctboy", "Grumpyboy",
                "Waggishboy", "Littleboy", "Tellingboy", "Obtainableboy", "Coherentboy", "Redboy", "Markedboy", "Steadyboy", "Blueboy", "Fascinatedboy",
                "Judiciousboy", "Physicalboy", "Miniatureboy", "Bumpyguy", "Openguy", "Electricguy", "Kaputguy", "Jollyguy", "Historicalguy", "Phobicguy",
                "Closedguy", "Smallguy", "Panoramicguy", "Aggressiveguy", "Pleasantguy", "Giganticguy", "Axiomaticguy", "Exclusiveguy", "Impossibleguy", "Tenuousguy",
                "Forgetfulguy", "Internalguy", "Femaleguy", "Weakguy", "Superbguy", "Dustyguy", "Psychoticguy", "Meekguy", "Militaryguy", "Macabreguy",
                "Scintillatingguy", "Adamantguy", "Naturalguy", "Accidentalguy", "Busyguy", "Enchantingguy", "Righteousguy", "Vivaciousguy", "Instinctiveguy", "Majesticguy",
                "Youthfulguy", "Pricklyguy", "Bizarreguy", "Drearyguy", "Jadedguy", "Fatguy", "Waryguy", "Unsightlyguy",
                "coolMerciful", "coolKindhearted", "coolFeigned", "coolThreatening", "coolMalicious", "coolElegant", "coolDefeated", "coolCheap", "coolUnbiased", "coolCeaseless",
                "coolSable", "coolVenomous", "coolProductive", "coolHalting", "coolPastoral", "coolTranquil", "coolFearless", "coolHumdrum", "coolDear", "coolGodly",
                "coolLearned", "coolMellow", "coolDeranged", "coolZippy", "coolFive", "coolThin", "coolVague", "coolMute", "coolClever", "coolMelted",
                "coolOld-fashioned", "coolJumbled", "coolPlacid", "coolWild", "coolEager", "coolRoomy", "coolTart", "coolOpposite", "coolElite", "coolBlack-and-white",
                "coolTeeny",
                "crazyBoring", "crazyDapper", "crazyFunny", "crazySubsequent", "crazySedate", "crazyMassive", "crazyExtra-small", "crazyBustling", "crazyWry", "crazySquealing",
                "crazyAdhesive", "crazyHissing", "crazySloppy", "crazyHanging", "crazyFumbling", "crazyBrief", "crazyLean",
                "Giantspeed", "Capriciousspeed", "Uniquespeed", "Obeisantspeed", "Vacuousspeed", "Aloofspeed", "Preciousspeed", "Defectivespeed", "Vastspeed", "Aheadspeed",
                "Resonantspeed", "Threespeed", "Tanspeed", "Teeny-tinyspeed",
                "MrResolute", "MrVengeful", "MrSpotless", "MrGood", "MrCraven", "MrEquable", "MrBright", "MrGreedy", "MrKnowledgeable", "MrCooing",
                "MrViolet", "MrTough", "MrLucky", "MrDeep", "MrPale", "MrEminent", "MrEvasive",
                "ladySecond-hand", "ladySick", "ladyExciting", "ladyAshamed", "ladyDysfunctional", "ladyPlastic", "ladyPlant", "ladyVarious", "ladyNervous", "ladyOafish",
                "ladyUnequaled", "ladyKeen", "ladyLeft", "ladyTerrific", "ladyLumpy", "ladyHarsh", "ladyRepulsive", "ladyLopsided", "ladyStrange", "ladyFragile",
                "ladyGroovy", "ladyClean", "ladyErratic",
                "omgKnowing", "omgAlike", "omgMakeshift", "omgTame", "omgImpartial", "omgProfuse", "omgRound", "omgWarlike", "omgDelightful", "omgAncient",
                "omgBerserk", "omgHypnotic", "omgLowly", "omgCheerful", "omgExotic", "omgAdaptable", "omgMixed", "omgUntidy", "omgHesitant", "omgColossal",
                "omgAgonizing", "omgPowerful", "omgFriendly", "omgHeartbreaking", "omgAdorable", "omgSneaky",
                "IncredibleUnnatural", "IncredibleScrawny", "IncredibleTightfisted", "IncredibleAbhorrent", "IncredibleQuirky", "IncrediblePainstaking", "IncrediblePoor", "IncredibleCallous", "IncredibleLonging", "IncredibleErect",
                "IncredibleAlert", "IncredibleTowering", "IncredibleStaking", "IncredibleArrogant", "IncredibleNippy",
                "JackImpolite", "JackMale", "JackNoiseless", "JackUnwritten", "JackEconomic", "JackTruculent", "JackSqualid", "JackFlat", "JackBewildered", "JackPsychedelic",
                "JackFew", "JackNeedless",
                "AboundingSamurai", "WearySamurai", "AngrySamurai", "VoraciousSamurai", "SillySamurai", "PossessiveSamurai", "LoudSamurai", "RedundantSamurai", "FalseSamurai", "NaiveSamurai",
                "SpitefulSamurai", "LowSamurai", "RelievedSamurai",
                "Heavenlyfighter", "Twofighter", "Curvedfighter", "Lavishfighter", "Pumpedfighter", "Bouncyfighter", "Steepfighter", "Sorefighter", "Talentedfighter", "Youngfighter",
                "Moldyfighter", "Courageousfighter", "Guardedfighter", "Crookedfighter", "Efficaciousfighter", "Wrongfighter", "Easyfighter",
                "ChefPremium", "ChefOceanic", "ChefKindly", "ChefJobless", "ChefPuny", "ChefUnkempt", "ChefExuberant", "ChefPuffy", "ChefLong", "ChefIrritating",
                "ChefGoofy", "ChefKind", "ChefLyrical", "ChefPainful", "ChefChubby", "ChefSturdy", "ChefEight", "ChefWilling", "ChefExtra-large", "ChefReal",
                "ChefNifty", "ChefLevel", "ChefTense", "ChefSeemly", "ChefShaky", "ChefFuzzy", "ChefFestive", "ChefLike", "ChefSpectacular", "ChefAbaft",
                "ChefNappy", "ChefLight", "ChefBest", "ChefOne", "ChefConfused", "ChefLimping", "ChefDecisive", "ChefInsidious", "ChefTricky", "ChefDescriptive",
                "ChefQuack", "ChefResponsible", "ChefBawdy", "ChefAbstracted", "ChefNervous", "ChefOafish", "ChefUnequaled", "ChefKeen", "ChefLeft", "ChefLewd",
                "ChefUnaccountable", "ChefClumsy", "ChefStiff", "ChefSix", "ChefTasteless", "ChefBoundless", "ChefDaily", "ChefTiresome", "ChefSubstantial",
                "Wigglyface", "Brawnyface", "Nonstopface", "Wetface", "Stupidface", "Sordidface", "Changeableface", "Jaggedface", "Momentousface", "Elfinface",
                "Unevenface", "Sleepyface", "Safeface", "Understoodface", "Entertainingface", "Healthyface", "Unsightlyface", "Mercifulface", "Kindheartedface", "Feignedface",
                "Threateningface", "Maliciousface", "Elegantface", "Defeatedface", "Cheapface", "Unbiasedface", "Ceaselessface", "Sableface", "Venomousface", "Productiveface",
                "Haltingface", "Pastoralface", "Tranquilface", "Fearlessface", "Humdrumface", "Dearface", "Godlyface", "Learnedface", "Mellowface", "Abrasiveface",
                "Unhealthyface", "Roastedface", "Vigorousface", "Boilingface", "Colorfulface", "Obsequiousface", "Specialface", "Meatyface", "Unrulyface", "Wateryface",
                "Smartface", "Normalface", "Rampantface", "Perfectface", "Slimyface", "Chivalrousface", "Suddenface", "Cuddlyface", "Hugeface", "Wrathfulface",
                "Raspyface", "Lamentableface", "Quaintface", "Coldface", "Guiltlessface", "Thickface", "Livingface", "Nebulousface", "Yieldingface", "Mysteriousface",
                "Subduedface", "Wiryface",
                "BrightSuit", "ToothsomeSuit", "Far-flungSuit", "AbsorbingSuit", "DisillusionedSuit", "ApatheticSuit", "StingySuit", "CertainSuit", "QuixoticSuit", "AmazingSuit",
                "StormySuit", "RemarkableSuit", "SpookySuit", "StripedSuit", "DebonairSuit", "MarriedSuit", "LameSuit", "BrokenSuit", "CurlySuit", "Wide-eyedSuit",
                "AbashedSuit", "PublicSuit", "FlimsySuit", "Superficialsuit", "Gabbysuit", "Ablazesuit", "Curioussuit",
                "Calculatinghunter", "Icyhunter", "Previoushunter", "Pushyhunter", "Earlyhunter", "Ill-fatedhunter", "Slowhunter", "Helplesshunter", "Carelesshunter", "Familiarhunter",
                "Handsomelyhunter", "Mushyhunter", "Materialhunter", "Optimalhunter", "Omniscienthunter", "Crowdedhunter", "Serioushunter", "Depressedhunter", "Lethalhunter", "Haplesshunter",
                "Adhochunter", "Coolhunter", "Victorioushunter", "Fullhunter", "Awarehunter", "Devilishhunter", "Glorioushunter", "Amusinghunter", "Valuablehunter", "Naughtyhunter",
                "Cowardlyhunter", "Sharphunter", "Actuallyhunter", "Madlyhunter", "Languidhunter", "Ninehunter", "High-pitchedhunter",
                "darkDear", "darkGodly", "darkLearned", "darkMellow", "darkDeranged", "darkZippy", "darkFive", "darkThin", "darkVague", "darkMute",
                "darkClever", "darkMelted",
                "lordOld-fashioned", "lordJumbled", "lordPlacid", "lordWild", "lordEager", "lordRoomy", "lordTart", "lordOpposite", "lordElite", "lordBlack-and-white",
                "lordTeeny", "lordBoring", "lordDapper", "lordFunny", "lordSubsequent", "lordSedate", "lordMassive", "lordExtra-small", "lordAccurate", "lordItchy",
                "lordFast", "lordFluttering", "lordPlausible", "lordSuper", "lordRobust", "lordAwful", "lordGaping", "lordLarge", "lordSore", "lordDazzling",
                "lordPurple", "lordGrouchy",
                "robotWorthless", "robotDispensable", "robotUnarmed", "robotOrdinary", "robotDelicate", "robotAcoustic", "robotAssorted", "robotLoutish", "robotBelligerent",
                "Gainfulrobot", "Highrobot", "Shiveringrobot", "Jumpyrobot", "Amusedrobot", "Didacticrobot", "Detailedrobot", "Harmoniousrobot", "Bluerobot", "Fascinatedrobot",
                "Judiciousrobot", "Physicalrobot", "Miniaturerobot", "Bumpyrobot", "Openrobot", "Electricrobot", "Kaputrobot", "Jollyrobot", "Historicalrobot", "Phobicrobot",
                "Closedrobot", "Smallrobot", "Panoramicrobot", "Aggressiverobot", "Pleasantrobot", "Giganticrobot", "Axiomaticrobot", "Exclusiverobot", "Impossiblerobot", "Tenuousrobot",
                "Forgetfulrobot", "Internalrobot", "Femalerobot", "Weakrobot", "Superbrobot", "Dustyrobot", "Psychoticrobot", "Meekrobot", "Militaryrobot", "Macabrerobot",
                "Scintillatingrobot", "Adamantrobot", "Naturalrobot", "Accidentalrobot", "Discreetrobot", "Romanticrobot", "Petiterobot", "Versedrobot", "Energeticrobot", "Abrasiverobot",
                "Unhealthyrobot", "Roastedrobot", "Vigorousrobot", "Boilingrobot", "Colorfulrobot", "Obsequiousrobot",
                "alphaSpecial", "alphaMeaty", "alphaUnruly", "alphaWatery", "alphaSmart", "alphaNormal", "alphaRampant", "alphaPerfect", "alphaSlimy", "alphaChivalrous",
                "alphaSudden", "alphaCuddly", "alphaHuge", "alphaWrathful", "alphaRaspy", "alphaLamentable", "alphaQuaint", "alphaCold", "alphaGuiltless", "alphaThick",
                "alphaLiving",
                "NebulousPuppy", "YieldingPuppy", "MysteriousPuppy", "SubduedPuppy", "WiryPuppy", "BrightPuppy", "ToothsomePuppy", "Far-flungPuppy", "AbsorbingPuppy", "DisillusionedPuppy",
                "ApatheticPuppy", "StingyPuppy", "CertainPuppy", "QuixoticPuppy", "AmazingPuppy", "StormyPuppy", "UnsuitablePuppy", "DecorousPuppy", "DiscreetPuppy", "RomanticPuppy",
                "PetitePuppy", "VersedPuppy", "EnergeticPuppy", "AbrasivePuppy", "UnhealthyPuppy", "RoastedPuppy", "VigorousPuppy", "BoilingPuppy", "ColorfulPuppy", "ObsequiousPuppy",
                "SpecialPuppy", "MeatyPuppy", "UnrulyPuppy", "WateryPuppy", "SmartPuppy", "NormalPuppy", "RampantPuppy", "PerfectPuppy", "SlimyPuppy", "ChivalrousPuppy",
                "SuddenPuppy", "CuddlyPuppy", "HugePuppy", "WrathfulPuppy", "RaspyPuppy", "LamentablePuppy", "QuaintPuppy", "ColdPuppy", "GuiltlessPuppy", "ThickPuppy",
                "LivingPuppy", "NebulousPuppy", "YieldingPuppy", "MysteriousPuppy", "SubduedPuppy", "WiryPuppy", "BrightPuppy", "ToothsomePuppy",
                "Far-flungFighter", "AbsorbingFighter", "DisillusionedFighter", "ApatheticFighter", "StingyFighter", "CertainFighter", "QuixoticFighter", "MoaningFighter", "ThankfulFighter", "TypicalFighter",
                "ConsciousFighter", "SuccinctFighter", "GrumpyFighter", "WaggishFighter", "LittleFighter", "TellingFighter", "ObtainableFighter", "CoherentFighter", "RedFighter", "MarkedFighter",
                "SteadyFighter", "SqueamishFighter", "FamousFighter", "TediousFighter", "TruthfulFighter", "SincereFighter", "AbusiveFighter", "MatureFighter", "ShortFighter", "SilentFighter",
                "NeedyFighter", "CaringFighter", "GracefulFighter", "UnusualFighter",
                "marioChunky", "marioDraconian", "marioDull", "marioGlib", "marioProbable", "marioHorrible", "marioHalf", "marioAccessible", "marioGlossy", "marioNosy",
                "marioWitty", "marioOverjoyed", "marioWicked", "marioProud", "marioUnadvised", "marioTrue", "marioOffbeat", "marioElderly", "marioIncandescent", "marioCluttered",
                "marioRural", "marioViolent", "marioWholesale", "marioTacit", "marioTested", "marioSpotted", "marioSnobbish", "marioSwift", "marioSalty", "marioDistinct",
                "Simplemario", "Damagedmario", "Pastmario", "Strongmario", "Firstmario", "Livelymario", "Grandiosemario", "Giddymario", "Greatmario", "Reminiscentmario",
                "Tensemario", "Smellymario", "Priceymario", "Beneficialmario", "Lonelymario", "Incrediblemario", "Tastefulmario",
                "InquisitiveMario", "PeacefulMario", "EarsplittingMario", "EnviousMario", "EncouragingMario", "ZonkedMario", "HollowMario", "TroubledMario", "DeadMario", "RoyalMario",
                "ParsimoniousMario", "AjarMario", "BillowyMario", "OvalMario", "AcidicMario", "HilariousMario", "ExpensiveMario", "DeafeningMario", "WealthyMario",
                "HotJack", "DesertedJack", "NondescriptJack", "AbundantJack", "MagicalJack", "NumerousJack", "EfficientJack", "CompleteJack", "ObsoleteJack", "SoggyJack",
                "HomelessJack", "WhiteJack",
                "WindyJohn", "TerribleJohn", "SpuriousJohn", "DustyJohn", "HurtJohn", "MereJohn", "DomineeringJohn", "UnequalJohn", "ObedientJohn", "UltraJohn",
                "GamyJohn", "LewdJohn", "UnaccountableJohn", "ClumsyJohn", "StiffJohn", "SixJohn", "TastelessJohn", "BoundlessJohn",
                "DailyPaul", "TiresomePaul", "SubstantialPaul", "WigglyPaul", "BrawnyPaul", "NonstopPaul", "WetPaul", "StupidPaul", "SordidPaul", "ChangeablePaul",
                "JaggedPaul", "MomentousPaul", "ElfinPaul", "UnevenPaul", "SleepyPaul", "SafePaul", "UnderstoodPaul",
                "DavidEntertaining", "DavidHealthy", "DavidUnsightly", "DavidMerciful", "DavidKindhearted", "DavidFeigned", "DavidThreatening", "DavidKaput", "DavidJolly", "DavidHistorical",
                "DavidPhobic", "DavidClosed", "DavidSmall", "DavidPanoramic", "DavidAggressive", "DavidPleasant",
                "GiganticChris", "AxiomaticChris", "ExclusiveChris", "ImpossibleChris", "TenuousChris", "ForgetfulChris", "InternalChris", "FemaleChris", "WeakChris", "SuperbChris",
                "DustyChris", "PsychoticChris", "MeekChris", "MilitaryChris", "MacabreChris", "ScintillatingChris", "AdamantChris", "NaturalChris", "AccidentalChris", "BusyChris",
                "EnchantingChris", "RighteousChris", "VivaciousChris", "InstinctiveChris",
                "SteadfastBen", "ClassyBen", "GrayBen", "ComfortableBen", "ImportedBen", "CreepyBen", "BrownBen", "ShallowBen", "SeparateBen", "FourBen",
                "HatefulBen", "EndurableBen", "FaintBen", "RusticBen", "MiscreantBen", "DynamicBen", "AttractiveBen",
                "ReconditeFever", "DangerousFever", "ShinyFever", "DirtyFever", "BashfulFever", "GlamorousFever", "UttermostFever", "AnnoyingFever", "SmilingFever", "AlcoholicFever",
                "ScaredFever", "ShrillFever", "FlakyFever", "CruelFever", "FabulousFever", "SpikyFever", "AmbiguousFever", "NarrowFever", "NeighborlyFever", "TawdryFever",
                "RattyFever", "UnableFever", "OvertFever", "SecondFever", "SmoothFever", "SmoggyFever", "TremendousFever", "SomberFever", "BitterFever", "IdioticFever",
                "PoisedFever",
                "RambunctiousZone", "ScaryZone", "IckyZone", "Bite-sizedZone", "VulgarZone", "BeautifulZone", "IrateZone", "PuzzlingZone", "BurlyZone", "InfamousZone",
                "NoisyZone", "CarefulZone", "SlimZone", "GrotesqueZone", "SecretZone", "FreeZone", "AfraidZone", "MotionlessZone", "RacialZone", "EmbarrassedZone",
                "IntelligentZone", "FunctionalZone", "LaughableZone", "FrequentZone", "FlashyZone", "ZanyZone", "ModernZone", "NiceZone", "MeaslyZone", "AwakeZone",
                "CuteZone", "TangibleZone", "AmuckZone", "NumberlessZone",
                "UpbeatLove", "IgnorantLove", "WholesaleLove", "TacitLove", "TestedLove", "SpottedLove", "SnobbishLove", "SwiftLove", "SaltyLove", "DistinctLove",
                "SimpleLove", "DamagedLove", "PastLove", "StrongLove", "FirstLove", "OpenLove", "ElectricLove", "KaputLove", "JollyLove", "HistoricalLove",
                "PhobicLove", "ClosedLove", "SmallLove", "PanoramicLove", "AggressiveLove", "PleasantLove", "GiganticLove", "AxiomaticLove", "ExclusiveLove", "ImpossibleLove",
                "TenuousLove", "ForgetfulLove", "InternalLove", "FemaleLove", "WeakLove", "SuperbLove", "DustyLove", "PsychoticLove", "MeekLove", "MilitaryLove",
                "MacabreLove", "ScintillatingLove", "AdamantLove", "NaturalLove", "AccidentalLove", "BusyLove", "EnchantingLove", "RighteousLove", "VivaciousLove", "InstinctiveLove",
                "MajesticLove", "YouthfulLove", "PricklyLove", "BizarreLove", "DrearyLove", "JadedLove", "FatLove", "WaryLove", "FurryLove", "VolatileLove",
                "HolisticLove",
                "ChillyFun", "HighfalutinFun", "JuvenileFun", "GreyFun", "DisastrousFun", "SkinnyFun", "FrightenedFun", "ZestyFun", "HeadyFun", "Well-to-doFun",
                "BadFun", "NauseatingFun", "RitzyFun", "BoredFun", "BentFun", "UnsuitableFun", "DecorousFun", "DiscreetFun", "RomanticFun", "PetiteFun",
                "VersedFun", "EnergeticFun", "AbrasiveFun", "UnhealthyFun", "RoastedFun", "VigorousFun", "BoilingFun", "ColorfulFun", "ObsequiousFun", "SpecialFun",
                "MeatyFun", "UnrulyFun", "WateryFun", "SmartFun", "NormalFun", "RampantFun",
                "PerfectGaming", "SlimyGaming", "ChivalrousGaming", "SuddenGaming", "CuddlyGaming", "HugeGaming", "WrathfulGaming", "RaspyGaming", "LamentableGaming", "QuaintGaming",
                "ColdGaming", "GuiltlessGaming", "ThickGaming", "LivingGaming", "NebulousGaming", "YieldingGaming", "PricklyGaming", "BizarreGaming", "DrearyGaming", "JadedGaming",
                "FatGaming", "WaryGaming", "FurryGaming", "VolatileGaming", "HolisticGaming", "ChillyGaming", "HighfalutinGaming", "JuvenileGaming", "FinickyGaming", "NonchalantGaming",
                "DampGaming", "CumbersomeGaming", "DaffyGaming", "BloodyGaming", "DisgustedGaming", "RapidGaming", "ShutGaming", "UtterGaming", "CooperativeGaming", "FloweryGaming",
                "TangyGaming", "CurvyGaming", "AbandonedGaming", "WarmGaming", "FertileGaming", "WonderfulGaming", "LyingGaming", "FairGaming", "FineGaming", "ThirstyGaming",
                "SynonymousGaming", "LackingGaming", "UnusedGaming", "EducatedGaming", "EarthyGaming", "IllegalGaming", "AcridGaming", "CommonGaming", "AddictedGaming", "QuestionableGaming",
                "LushGaming", "TrashyGaming", "PrettyGaming", "FilthyGaming", "MountainousGaming", "ViolentGaming", "MammothGaming", "RottenGaming", "FlagrantGaming", "PremiumGaming",
                "OceanicGaming", "KindlyGaming", "JoblessGaming", "PunyGaming", "UnkemptGaming", "ExuberantGaming",
                "BluePuffy", "BlueLong", "BlueIrritating", "BlueGoofy", "BlueKind", "BlueLyrical", "BluePainful", "BlueChubby", "BlueSturdy", "BlueEight",
                "BlueWilling", "BlueExtra-large", "BlueReal", "BlueNifty", "BlueLevel", "BlueTense", "BlueSeemly", "BlueShaky",
                "GreenFuzzy", "GreenFestive", "GreenLike", "GreenSpectacular", "GreenAbaft", "GreenNappy", "GreenLight", "GreenBest", "GreenOne", "GreenConfused",
                "GreenLimping", "GreenDecisive", "GreenInsidious", "GreenTricky", "GreenDescriptive", "GreenQuack", "GreenResponsible", "GreenBawdy", "GreenAbstracted", "GreenNervous",
                "GreenPermissible", "GreenAbortive", "GreenGullible", "GreenMagenta", "GreenHysterical", "GreenFallacious", "GreenTaboo", "GreenSolid", "GreenLively", "GreenHideous",
                "SuperMaddening", "SuperFreezing", "SuperObese", "SuperAmbitious", "SuperPolitical", "SuperLovely", "SuperFlippant", "SuperPicayune", "SuperWell-made", "SuperBlushing",
                "SuperAstonishing", "SuperStimulating", "SuperCynical", "SuperSulky", "SuperSilent", "SuperVoiceless", "SuperFresh", "SuperUpset", "SuperWell-groomed", "SuperExcited",
                "SuperMacho", "SuperLoving", "SuperElastic", "SuperSpicy", "SuperDrab", "SuperNoxious", "SuperFancy", "SuperRude", "SuperSophisticated", "SuperPlucky",
                "SuperRough", "SuperElated", "SuperRightful", "SuperHumorous", "SuperCut", "SuperDisgusting", "SuperShaggy", "SuperStraight", "SuperPink", "SuperCurved",
                "SuperLavish", "SuperPumped", "SuperBouncy", "SuperSteep", "SuperSore", "SuperTalented", "SuperYoung", "SuperMoldy", "SuperCourageous", "SuperGuarded",
                "SuperCrooked", "SuperEfficacious", "SuperWrong", "SuperEasy", "SuperUnwieldy", "SuperNear", "SuperUppity", "SuperBlack", "SuperNecessary", "SuperPiquant",
                "SuperRipe", "SuperWandering", "SuperStereotyped", "SuperSoft",
                "RedAbrupt", "RedWomanly", "RedMinor", "RedGrateful", "RedStale", "RedThundering", "RedRight", "RedPetite", "RedSpotty", "RedUbiquitous",
                "RedBustling", "RedWry", "RedSquealing", "RedAdhesive", "RedHissing", "RedSloppy", "RedHanging", "RedFumbling", "RedBrief", "RedLean",
                "RedGiant", "RedCapricious", "RedUnique", "RedObeisant", "RedBreakable", "RedDark", "RedAuspicious", "RedOutstanding", "RedOutrageous", "RedNumerous",
                "RedEfficient", "RedComplete", "RedObsolete", "RedSoggy", "RedHomeless", "RedWhite", "RedWindy", "RedTerrible", "RedSpurious", "RedDusty",
                "RedHurt", "RedMere", "RedDomineering", "RedUnequal", "RedObedient", "RedUltra", "RedGamy", "RedLewd", "RedUnaccountable", "RedClumsy",
                "RedStiff", "RedSix", "RedTasteless", "RedBoundless", "RedDaily", "RedTiresome", "RedSubstantial", "RedWiggly", "RedBrawny", "RedNonstop",
                "RedWet", "RedStupid", "RedSordid", "RedChangeable", "RedJagged",
                "pinkMomentous", "pinkElfin", "pinkUneven", "pinkSleepy", "pinkSafe", "pinkUnderstood", "pinkEntertaining", "pinkHealthy", "pinkCoordinated", "pinkRuthless",
                "pinkFretful", "pinkQuizzical", "pinkOverconfident", "pinkJuicy", "pinkBrave", "pinkImminent", "pinkFrantic", "pinkUseless", "pinkOverrated", "pinkYummy",
                "pinkDelicious", "pinkRabid", "pinkPerpetual", "pinkEnormous", "pinkGifted", "pinkStanding", "pinkOutgoing", "pinkTidy", "pinkFuturistic", "pinkIll-informed",
                "pinkPathetic", "pinkEmpty", "pinkCharming", "pinkVerdant", "pinkFierce", "pinkUtopian", "pinkAutomatic", "pinkHelpful", "pinkFrightening", "pinkDireful",
                "pinkTrite", "pinkExultant", "pinkMundane", "pinkNext", "pinkDoubtful", "pinkSame", "pinkFortunate", "pinkTesty", "pinkDependent", "pinkWide",
                "pinkGaudy", "pinkMilky", "pinkDetermined", "pinkGratis", "pinkLame", "pinkBroken", "pinkCurly", "pinkZesty", "pinkHeady", "pinkWell-to-do",
                "pinkBad", "pinkNauseating", "pinkRitzy",
                "GreatBored", "GreatBent", "GreatUnsuitable", "GreatDecorous", "GreatDiscreet", "GreatRomantic", "GreatPetite", "GreatVersed", "GreatEnergetic", "GreatAbrasive",
                "GreatUnhealthy", "GreatRoasted", "GreatVigorous", "GreatBoiling", "GreatColorful", "GreatObsequious", "GreatSpecial", "GreatMeaty", "GreatUnruly", "GreatWatery",
                "GreatSmart", "GreatNormal", "GreatRampant", "GreatPerfect", "GreatSlimy", "GreatChivalrous", "GreatSudden", "GreatCuddly", "GreatHuge", "GreatWrathful",
                "GreatRaspy", "GreatLamentable", "GreatQuaint", "GreatCold", "GreatGuiltless", "GreatThick", "GreatLiving", "GreatNebulous", "GreatYielding", "GreatMysterious",
                "GreatSubdued", "GreatWiry", "GreatBright", "GreatKnowledgeable", "GreatCooing", "GreatViolet", "GreatTough", "GreatLucky", "GreatDeep", "GreatPale",
                "GreatEminent", "GreatEvasive", "GreatSecond-hand", "GreatSick", "GreatExciting", "GreatAshamed", "GreatDysfunctional", "GreatPlastic", "GreatPlant", "GreatVarious",
                "GreatSassy",
                "AcceptableSumo", "CautiousSumo", "WantingSumo", "IndustriousSumo", "TackySumo", "DiligentSumo", "SpiffySumo", "LackadaisicalSumo", "SnottySumo", "MelodicSumo",
                "TinySumo", "MessySumo", "DifferentSumo", "ForegoingSumo", "SpiritualSumo", "AbjectSumo", "DivergentSumo", "SupremeSumo", "ReflectiveSumo", "InvincibleSumo",
                "SkillfulSumo", "HospitableSumo", "DrySumo", "FoolishSumo", "SteadfastSumo", "ClassySumo", "GraySumo", "ComfortableSumo", "ImportedSumo", "CreepySumo",
                "BrownSumo", "FineSumo", "ThirstySumo", "SynonymousSumo", "LackingSumo", "UnusedSumo", "EducatedSumo", "EarthySumo", "IllegalSumo", "AcridSumo",
                "CommonSumo", "AddictedSumo", "QuestionableSumo", "LushSumo", "TrashySumo", "PrettySumo", "FilthySumo", "MountainousSumo", "PrivateSumo", "CuteSumo",
                "MarvelousSumo", "SourSumo", "UnbecomingSumo", "ShySumo", "LastSumo", "GorgeousSumo", "RebelSumo", "HandySumo", "AgreeableSumo", "MagnificentSumo",
                "WorkableSumo", "GreySumo", "DisastrousSumo", "SkinnySumo", "FrightenedSumo",
                "MegaZesty", "MegaHeady", "MegaWell-to-do", "MegaBad", "MegaNauseating", "MegaRitzy", "MegaBored", "MegaBent", "MegaUnsuitable", "MegaDecorous",
                "MegaDiscreet", "MegaRomantic", "MegaPetite", "MegaVersed", "MegaEnergetic", "MegaTasteless", "MegaBoundless", "MegaDaily", "MegaTiresome", "MegaSubstantial",
                "MegaWiggly", "MegaBrawny", "MegaNonstop", "MegaWet", "MegaStupid", "MegaSordid", "MegaChangeable",
                "DeadJagged", "DeadMomentous", "DeadElfin", "DeadUneven", "DeadSleepy", "DeadSafe", "DeadUnderstood", "DeadEntertaining", "DeadHealthy", "DeadUnsightly",
                "DeadMerciful", "DeadKindhearted", "DeadFeigned", "DeadThreatening", "DeadMalicious", "DeadElegant", "DeadDefeated", "DeadCheap", "DeadUnbiased", "DeadCeaseless",
                "DeadSable", "DeadVenomous", "DeadProductive", "DeadHalting", "DeadPastoral", "DeadTranquil", "DeadFearless", "DeadHumdrum", "DeadDear", "DeadGodly",
                "DeadLearned", "DeadMellow", "DeadDeranged", "DeadZippy", "DeadFive", "DeadThin", "DeadVague", "DeadMoldy", "DeadCourageous", "DeadGuarded",
                "DeadCrooked", "DeadEfficacious", "DeadWrong", "DeadEasy", "DeadUnwieldy", "DeadNear", "DeadUppity",
                "BlackArmy", "NecessaryArmy", "PiquantArmy", "RipeArmy", "WanderingArmy", "StereotypedArmy", "SoftArmy", "AbruptArmy", "WomanlyArmy", "MinorArmy",
                "GratefulArmy", "StaleArmy", "ThunderingArmy", "RightArmy", "PetiteArmy", "SpottyArmy", "UbiquitousArmy", "BustlingArmy", "WryArmy", "SquealingArmy",
                "AdhesiveArmy", "HissingArmy", "SloppyArmy", "HangingArmy", "FumblingArmy", "BriefArmy", "LeanArmy", "GiantArmy", "CapriciousArmy", "UniqueArmy",
                "ObeisantArmy", "VacuousArmy", "AloofArmy", "PreciousArmy", "DefectiveArmy", "VastArmy", "AheadArmy", "ResonantArmy", "ThreeArmy", "TypicalArmy",
                "ConsciousArmy", "SuccinctArmy", "GrumpyArmy", "WaggishArmy", "LittleArmy", "TellingArmy", "ObtainableArmy", "CoherentArmy", "RedArmy", "MarkedArmy",
                "SteadyArmy", "SqueamishArmy",
                "OneFamous", "OneTedious", "OneTruthful", "OneSincere", "OneAbusive", "OneMature", "OneShort", "OneSilent", "OneNeedy", "OneCaring",
                "OneGraceful", "OneUnusual", "OneChunky", "OneDraconian", "OneDull", "OneGlib", "OneProbable", "OneHorrible", "OneHalf", "OneAccessible",
                "OneGlossy", "OneNosy", "OneWitty", "OneOverjoyed", "OneWicked", "OneProud", "OneUnadvised", "OneTrue", "OneOffbeat", "OneElderly",
                "OneIncandescent",
                "SilentCluttered", "SilentRural", "SilentViolent", "SilentMammoth", "SilentRotten", "SilentTenuous", "SilentForgetful", "SilentInternal", "SilentFemale", "SilentWeak",
                "SilentSuperb", "SilentDusty", "SilentPsychotic", "SilentMeek", "SilentMilitary", "SilentMacabre", "SilentScintillating", "SilentAdamant", "SilentNatural", "SilentAccidental",
                "SilentBusy", "SilentEnchanting", "SilentRighteous", "SilentVivacious", "SilentInstinctive", "SilentMajestic", "SilentYouthful", "SilentPrickly", "SilentBizarre", "SilentDreary",
                "SilentJaded", "SilentFat", "SilentWary", "SilentFurry", "SilentVolatile", "SilentHolistic", "SilentChilly", "SilentHighfalutin", "SilentJuvenile", "SilentFinicky",
                "SilentNonchalant", "SilentDamp", "SilentCumbersome", "SilentDaffy", "SilentBloody", "SilentDisgusted", "SilentRapid", "SilentShut", "SilentUtter", "SilentCooperative",
                "SilentFlowery", "SilentTangy", "SilentCurvy", "SilentAbandoned", "SilentBoorish", "SilentFlawless", "SilentLegal", "SilentJoyous", "SilentCrazy",
                "SickSuccessful", "SickPermissible", "SickAbortive", "SickGullible", "SickMagenta", "SickHysterical", "SickFallacious", "SickTaboo", "SickSolid", "SickLively",
                "SickHideous", "SickMaddening", "SickFreezing", "SickObese", "SickAmbitious", "SickPolitical", "SickLovely", "SickFlippant", "SickPicayune", "SickWell-made",
                "SickBlushing", "SickAstonishing", "SickStimulating", "SickCynical", "SickSulky", "SickSilent", "SickVoiceless", "SickFresh", "SickUpset", "SickWell-groomed",
                "SickExcited", "SickMacho", "SickLoving", "SickElastic", "SickSpicy", "SickDrab", "SickNoxious", "SickFancy", "SickRude", "SickSophisticated",
                "SickPlucky", "SickRough", "SickElated", "SickRightful", "SickTeeny-tiny", "SickResolute", "SickVengeful", "SickSpotless",
                "swagGood", "swagCraven", "swagEquable", "swagBright", "swagGreedy", "swagKnowledgeable", "swagCooing", "swagViolet", "swagTough", "swagLucky",
                "swagDeep", "swagPale", "swagEminent", "swagEvasive", "swagSecond-hand", "swagSick", "swagExciting", "swagAshamed", "swagDysfunctional", "swagPlastic",
                "swagPlant", "swagVarious", "swagSassy", "swagAcceptable", "swagCautious", "swagWanting", "swagIndustrious", "swagTacky", "swagDiligent", "swagSpiffy",
                "swagLackadaisical", "swagSnotty", "swagMelodic", "swagTiny", "swagMessy", "swagDifferent", "swagForegoing", "swagSpiritual", "swagAbject", "swagDivergent",
                "BigSupreme", "BigReflective", "BigInvincible", "BigSkillful", "BigHospitable", "BigRoasted", "BigVigorous", "BigBoiling", "BigColorful", "BigObsequious",
                "BigSpecial", "BigMeaty", "BigUnruly", "BigWatery", "BigSmart", "BigNormal", "BigRampant", "BigPerfect", "BigSlimy", "BigChivalrous",
                "BigSudden", "BigCuddly", "BigHuge", "BigWrathful", "BigRaspy", "BigLamentable", "BigQuaint", "BigCold", "BigGuiltless", "BigThick",
                "BigLiving", "BigNebulous", "BigYielding", "BigMysterious", "BigSubdued", "BigWiry", "BigBright", "BigToothsome", "BigFar-flung", "BigAbsorbing",
                "BigDisillusioned", "BigApathetic", "BigStingy", "BigCertain", "BigQuixotic", "BigAmazing",
                "BadStormy", "BadRemarkable", "BadSpooky", "BadStriped", "BadDebonair", "BadMarried", "BadCondemned", "BadUsed", "BadJagged", "BadMomentous",
                "BadElfin", "BadUneven", "BadSleepy", "BadSafe", "BadUnderstood", "BadEntertaining", "BadHealthy", "BadUnsightly", "BadMerciful", "BadKindhearted",
                "BadFeigned", "BadThreatening", "BadMalicious", "BadElegant", "BadDefeated", "BadCheap", "BadUnbiased", "BadCeaseless", "BadSable", "BadVenomous",
                "BadProductive", "BadHalting", "BadPastoral", "BadTranquil", "BadFearless", "BadHumdrum", "BadDear", "BadGodly", "BadLearned", "BadMellow",
                "BadDeranged", "BadZippy", "BadFive", "BadThin", "BadVague", "BadMute", "BadClever", "BadMelted", "BadOld-fashioned", "BadJumbled",
                "BadPlacid",
                "showroom", "duct", "washford", "latch", "lardass", "daniel", "bisted", "calculator", "blackboard", "led",
                "nullify", "scurvy", "peace", "cripples", "western", "deneb", "marriage", "gcse", "eclogite", "footer",
                "jangle", "lahore", "decal", "snowy", "cali", "wincing", "surprised", "movie", "folder", "catalog",
                "bean", "semicolon", "skintight", "lush", "debt", "trill", "do", "gap", "plasma", "drench",
                "jarring", "jackson", "boxy", "of", "stolly", "deat", "gowan", "peculiarly", "habitual", "evaluator",
                "skeleton", "borrow", "nutcase", "piles", "kleenex", "flypaper", "kool", "semimajor", "spotlight", "seducing",
                "crucible", "texas", "doubt", "game", "frivolous", "whatsapp", "swinger", "maxcdn", "shining", "broom",
                "daytime", "watendlath", "equity", "stagnate", "chemical", "poynton", "piper", "mortimer", "badger", "harry",
                "nadgett", "pecksniff", "spenlow", "tiffey", "omer", "cruncher", "scadder", "lady", "wren", "mallowford",
                "jenny", "haredale", "kedgick", "pancks", "elizabeth", "tom", "sladdery", "pilkins", "weevle", "winkle",
                "kitt", "cousin", "plornish", "witherden", "anthony", "quale", "sprouter", "weed", "lively", "wegg",
                "digby", "phenomenon", "blandois", "quilp", "jackson", "sophia", "lorry", "harthouse", "hawdon", "brittles",
                "horatio", "watt", "spiker", "whimple", "bulph", "mithers", "magnus", "gamp", "tip", "donny",
                "podsnap", "orlick", "kate", "durdles", "jobling", "handford", "angelo", "maylie", "bitherstone", "rudge",
                "mike", "pyegrave", "chestle", "briggs", "betsey", "snagsby", "brownlow", "cly", "guster", "crisparkle",
                "berry", "coavins", "doozy", "schnitzel", "quaff", "ladida", "chinchilla", "eructation", "jackanapes", "bloviate",
                "hootenanny", "bladder", "codswallop", "brouhaha", "periwinkle", "gash", "irked", "rigmarole", "vomitory", "sandals",
                "turducken", "pants", "kazoo", "sousaphone", "spew", "napkin", "cilia", "hullabaloo", "squabble", "igloo",
                "snorkel", "rubbish", "maverick", "centipede", "ding", "oblong", "argybargy", "bobbin", "burgoo", "finagle",
                "anomalous", "firkin", "fatuous", "moose", "fillet", "follicle", "occiput", "bulbous", "blimp", "inedible",
                "furphy", "mumpsimus", "feline", "cashew", "effluvium", "klutz", "machete", "frippery", "sprout", "pratfall",
                "crook", "fuddyduddy", "bubbles", "panjandrum", "awkward", "rhubarb", "wobble", "foibles", "queer", "gauze",
                "wharf", "bumblebee", "sialoquent", "sack", "gristle", "skirt", "reservoir", "banana", "pup", "dingo",
                "flyingfish", "lice", "cockroach", "chamois", "crane", "otter", "cockatoo", "impala", "fish", "dotterel",
                "ibexe", "bloodhound", "eland", "seal", "cormorant", "gull", "wildfowl", "gecko", "stork", "falcon",
                "racehorse", "widgeon", "pigeon", "horse", "bullocks", "pig", "unicorn", "quail", "sheep", "piglet",
                "plover", "hart", "kangaroo", "redwing", "oxbird", "ocelot", "elephant", "sparrow", "snail", "coati",
                "alligator", "gelding", "teal", "prairiedog", "mandrill", "hare", "llama", "buck", "pintail", "seagull",
                "grouse", "toucan", "coot", "moorhen", "lapwing", "crocodile", "ibis", "jellyfish", "buffalo", "curlew",
                "seafowl", "cur", "bison", "buzzard", "polarbear", "thrushe", "mongoose", "bobolink", "hornet", "shads",
                "goose", "goldfinch", "opossum", "turtle", "tuffin", "truddy", "wump", "stoe", "doppy", "parden",
                "chate", "twickers", "fook", "wizzy", "balted", "fattered", "flirds", "slildren", "paptops", "thrarm",
                "ningers", "seach", "swunks", "slun", "bipping", "skall", "bemon", "thut", "tider", "peets",
                "konkeys", "rottish", "blumpet", "twicks", "hoat", "rausage", "fodern", "spough", "blarp", "yio",
                "splairs", "pooth", "hickety", "lutty", "lorses", "mewish", "sh1ttle", "smig", "shulb", "gimming",
                "fickerel", "rorse", "fale", "sooly", "scruckles", "crinter", "blandscape", "gumps", "snattle", "flug",
                "tighland", "cingers", "noddlers", "nerson", "skanned", "flunny", "biming", "churger", "gisky", "mencers",
                "birting", "slage", "toofing", "niskey", "bavey", "flordon", "nen", "goncy", "cheed", "bair",
                "pox", "gannet", "knucklehead", "ninny", "dingaling", "skiver", "cretin", "shyster", "arse", "fool",
                "nonce", "pish", "lardass", "criminal", "butt", "gasbag", "cheater", "spoon", "dumbo", "pigface",
                "mutant", "windbag", "monster", "dipstick", "tosser", "witch", "drunkard", "dufus", "stinker", "dweeb",
                "scab", "flange", "nut", "neanderthal", "joker", "oinker", "alcoholic", "bozo", "bint", "codger",
                "flairhead", "chav", "nutter", "geezer", "blighter", "ignoramus", "bonehead", "booby", "creep", "boozer",
                "bogeyman", "duffer", "hippie", "milksop", "sicko", "grouch", "poontang", "poop", "louse", "minger",
                "sod", "psycho", "sodding", "nerfhearder", "meathead", "nancy", "butthead", "bonk", "pitter", "yelp",
                "ouch", "ugh", "patter", "shush", "boink", "thump", "ribbit", "whirr", "woof", "trickle",
                "boom", "fizzle", "rustle", "snarl", "twang", "plonk", "moan", "huh", "moo", "plop",
                "burp", "eek", "drip", "honk", "slither", "giggle", "clunk", "whizz", "zoom", "purr",
                "splat", "whimper", "splatter", "cheep", "fizz", "gurgle", "squawk", "flick", "achoo", "creak",
                "tinkle", "chomp", "rip", "murmur", "blurt", "waffle", "clipclop", "clatter", "ping", "smash",
                "zing", "pop", "boing", "beep", "munch", "snip", "sizzle", "brring", "hoot", "whisper",
                "tweet", "buzz", "plunk", "miaow", "cuckoo", "hiss", "sniff", "flutter", "hack", "whip",
                "neigh", "snore", "boo", "tasha", "baxter", "beau", "scout", "laser", "gracie", "dawson",
                "phineas", "winston", "oreo", "kenzi", "oscar", "zeke", "shadow", "millie", "luke", "henry",
                "madison", "benny", "bowen", "trooper", "reggie", "elliot", "cash", "grace", "otis", "cooper",
                "penny", "spark", "jefferson", "storm", "hunter", "chico", "rudy", "precious", "milo", "buddy",
                "albert", "dazzle", "kyra", "tyson", "jinx", "gator", "teddy", "tease", "jasmine", "haley",
                "elvis", "samantha", "birdie", "gatsby", "picasso", "evie", "watson", "honey", "sheba", "frisco",
                "brady", "misty", "eleanor", "scarlett", "charlie", "dixie", "taylor", "ritz", "duke", "brody",
                "river", "remington", "beamer", "jack", "body", "sassy", "lancelot", "flash", "bear", "theftsleet",
                "imagelarge", "sulkcanal", "doseflop", "polarsting", "prongsame", "folktamer", "heatpolio", "fiftybaker", "racesilo", "boxercoast",
                "scoldequal", "swelltidal", "dozecider", "punkaudio", "worktint", "coneblot", "clasprope", "manorgig", "pettybony", "sneakyard",
                "cladtwirl", "debttutor", "dinerrival", "rivercozy", "yoyogreen", "saveddense", "earthlake", "wiredfeed", "shapearise", "muserake",
                "glideskip", "traitlunch", "cachefrill", "voiceuncut", "lilyquill", "lurchwatch", "lunchcedar", "granteasel", "uponaffix", "swingtiny",
                "ritzyshelf", "angleajar", "outerglad", "bootsgiver", "scoopsift", "yampanda", "poserflag", "trackpupil", "blinkdusk", "blankcarry",
                "atlasdill", "vetotheme", "broilblend", "shadetutu", "gearyummy", "hurryswell", "stoveslot", "baggydrift", "spraybrim", "tweetflame",
                "grillchump", "sportview", "haltspout", "lancedecay", "priorclear", "nachohut", "elmhers", "crookcot", "rigidclaw", "tweakitem",
                "uniondraw", "capetiger", "bakerhump", "decaycramp", "stemtrain", "emitopera", "decafcrank", "dudechop", "stoodrope", "shinyreply",
                "wreckmoist", "denimaffix", "cadetsnout", "ebaychair", "ferryyard", "classshout", "glovetilt", "treemost", "halotutor", "shrugperch",
                "botchwafer", "taunttray", "manorquiet", "boneypace", "sedanrogue", "sulkrage", "puppyland", "sharpdeaf", "jiffynag", "buggyveto",
                "fablehate", "wheatwake", "gearlilac", "slamtilt", "stopstood", "blushmorse", "tribewager", "ridepaper", "alivecable", "elbowacorn",
                "sameaging", "ravenmango", "clawduke", "sagespray", "dotshaft", "dwelldesk", "onionocean", "rantimage", "cardmumbo", "icynail",
                "genreunit", "jazzdish", "atomwasp", "poserheap", "moldaloft", "wratherupt", "corklemon", "pushstage", "clothcedar", "sliceblend",
                "pettycarol", "errorskier", "dandywrath", "pugspend", "graspamend", "lemonrake", "mousemath", "fiberslurp", "humandill", "rerunangle",
                "codfend", "lurchspoof", "stoodblot", "aimlife", "ponywound", "flosstaste", "staysaroma", "junkyrobin", "framesurf", "dukepound",
                "propsslain", "chunkstop", "darnsnort", "vetochomp", "shackdish", "chesttasty", "drankleft", "raidflaky", "tankelude", "foundshiny",
                "wreckbaker", "largearmy", "wageswise", "thighdiary", "robeveto", "rhymeslum", "halfharm", "aloneedge", "savedninth", "muskytruce",
                "angelword", "gummyladle", "elderaloe", "elbowbuggy", "puppytaco", "griddrum", "cloudtank", "cinchglad", "ejectlip", "crispbroil",
                "musicgrief", "dineruncut", "sweptcoat", "rigidmount", "rantslimy", "mashflag", "speakopera", "causedoing", "hularelic", "elfquilt",
                "dashlens", "flapdoze", "awokegala", "permgrub", "stankglove", "craveold", "sheepalive", "dizzyspool", "arisedose", "staffclaim",
                "purseshare", "sleetduo", "drifthush", "stickdwarf", "posertrek", "hushxerox", "drumangle", "guidegeek", "gutshaft", "coltgear",
                "talonstraw", "discograss", "chowzippy", "ragescarf", "pagerplug", "danceeject", "quackroman", "sixthpupil", "repelfinch", "wordditzy",
                "unifycrate", "probecone", "scareboxer", "shademap", "slushdose", "cursedrill", "dockdowry", "viewarray", "blobgrunt", "spoutswarm",
                "audioslash", "fivedebit", "tacoblush", "muletummy", "yamclass", "ritzycache", "slobjab", "usedafar", "poethelp", "yelphasty",
                "parkpaper", "shipprint", "lilysugar", "slipprude", "voiddash", "cheekempty", "dadquota", "zerocape", "shovemany"
            };
        
        /// <summary>
        /// Loaded on the first SpawnPlayer call and reused for every later player.
        /// </summary>
        private GameObject playerPrefab;
        /// <summary>
        /// Cached from the first SpawnPlayer call's body id. Later calls reuse it whatever id they
        /// pass, though every call in this class passes "1".
        /// </summary>
        private GameObject playerMeshPrefab;

        /// <summary>
        /// Local human player, assigned in Start right after the local SpawnPlayer. Start has a
        /// local variable with the same name that is reused for bots, so this field must be set
        /// before that reuse.
        /// </summary>
        private Player player;
        private List<Player> allPlayers;
        private List<FollowerComponent> allFollowers;
        private List<GameObject> allChests;
        /// <summary>
        /// Membership set that AddToInstantiatedList uses to reject duplicates in constant time. It
        /// and the ordered list below are always updated together.
        /// </summary>
        private Dictionary<GameObject, bool> allInstantiatedGameObjectDict;
        /// <summary>
        /// Spawned objects in registration order: players, followers, chests and anything the flow
        /// reports. EndGame hands this list to the flow.
        /// </summary>
        private List<GameObject> allInstantiatedGameObject;

        private Quaternion pov;
        private GameFlowController flow;
        /// <summary>
        /// Set by StartGame and EndGame, which Start subscribes to the flow's started and ended
        /// events; neither flag is reset here.
        /// </summary>
        private bool gameStarted = false;
        private bool gameEnded = false;
        private int botDifficultyAvg;
        /// <summary>
        /// Running sum over bots: 1 for Easy, 2 for Normal and 3 for Hard. For example, two Hard
        /// bots and one Easy bot give 7.
        /// </summary>
        private float totalBotDifficulty;
        private bool isPlayerWin = false;
        private float winRate = 0;
        /// <summary>
        /// Per-level speed factors parsed from the comma-separated player_speed level variable.
        /// SpawnPlayer copies entry i into each player's levelUpData[i], so the array needs at
        /// least as many entries as a player has levels.
        /// </summary>
        private float[] playerLevelSpeed;
        private float playerBaseSpeed;
        private float followerBaseSpeed;
        private bool shouldShowChest;

        /// <summary>
        /// Teardown runs the base class cleanup first, then drops the OnInitialized listeners,
        /// saves progress through AlbezaController, and finally releases unreferenced assets.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (OnInitialized != null)
            {
                OnInitialized.RemoveAllListeners();
            }

            // Progress is saved every time this controller is destroyed, which includes Unity
            // destroying it when its scene unloads.
            AlbezaController controller = Singleton<AlbezaController>.Instance;
            controller.SaveProgress();

            // Asks Unity to release assets nothing references any more. The call returns an
            // asynchronous operation that is not awaited here.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Unity runs an IEnumerator Start as a coroutine, so setup can pause across frames. The
        /// order matters: the map must load before LevelController exists, and the flow must exist
        /// before counts and spawn rules are read. Players must be in allPlayers before
        /// InitializeAfterPlayerSpawned, followers must exist before starters are handed out, and
        /// OnInitialized fires only after all of that.
        /// </summary>
        IEnumerator Start()
        {
            // Logs a new-game event with the tracker's basic payload before any loading starts.
            Singleton<Albeza.Tracker>.Instance.Log("player.newGame", Tracker.PayloadBasic());

            // Start game background music.
            MainController.Instance.StopBackgroundMusic();
            // Called between stopping and restarting playback, so its setting is in place when
            // PlayBackgroundMusic starts the music again.
            MainController.Instance.OriginalBackgroundMusic(false);
            MainController.Instance.PlayBackgroundMusic();

            // Both collections must exist before anything calls AddToInstantiatedList. That
            // happens below for chests, players and followers, and through the flow's event.
            allInstantiatedGameObject = new List<GameObject>();
            allInstantiatedGameObjectDict = new Dictionary<GameObject, bool>();
            // Patch for invalid cosmetic_1.
            if (!Cosmetics.IsUnlocked(SecurePrefs.GetString("user_equipped_cosmetic")))
            {
                // An equipped cosmetic that is not unlocked is replaced by cosmetic_1 before the
                // local player reads it, so the spawned skin always comes from this checked value.
                SecurePrefs.SetString("user_equipped_cosmetic", "cosmetic_1");
            }

            // The map choice is kept in preferences. CanStreamedLevelBeLoaded checks the name
            // against scenes the build can load.
            gameMap = SecurePrefs.GetString("user_map_scene_name");
            // Just in case not valid.
            if (!Application.CanStreamedLevelBeLoaded(gameMap))
            {
                // The fallback map is the scene_name of remote entry map_1. It is saved back so
                // the next match starts from a loadable name.
                gameMap = RemoteVars.Get<string>("map_1", "scene_name");
                SecurePrefs.SetString("user_map_scene_name", gameMap);
            }
            // Additive loading keeps this controller's scene alive. LoadScene completes on a later
            // frame, so the map's objects are not available on the next line yet.
            SceneManager.LoadScene(gameMap, LoadSceneMode.Additive);

            // Yields one frame at a time until the map's LevelController has set its Instance; all
            // spawner data below comes from it.
            while (LevelController.Instance == null)
            {
                yield return null;
            }

            // Reinterprets the stored integer as a GameMode. For example, 2 becomes Stay and loads
            // GameModes/stay, while 0, 3 or an unknown number falls through to the classic prefab.
            int index = SecurePrefs.GetInt("user_game_mode");
            gameMode = (GameMode)index;
            string gameModePath = "GameModes/classic";
            switch (gameMode)
            {
                case GameMode.Solo:
                gameModePath = "GameModes/solo";
                break;
                case GameMode.Stay:
                gameModePath = "GameModes/stay";
                break;
                default:
                gameModePath = "GameModes/classic";
                break;
            }

            // The mode prefab carries the GameFlowController. Parenting it under this object ties
            // its lifetime to the controller's.
            GameObject go = Instantiate(Resources.Load<GameObject>(gameModePath));
            go.transform.SetParent(transform);

            // InitializeGame runs before any listener is attached, so events the flow raises
            // inside it reach none of the handlers added on the next lines.
            flow = go.GetComponent<GameFlowController>();
            flow.InitializeGame();
            // Objects the flow spawns itself are registered through the same duplicate check as
            // the ones spawned here.
            flow.OnInstantiatedGameObjectEvent.AddListener(AddToInstantiatedList);

            // StartGame and EndGame run only when the flow raises these events; this class never
            // calls them directly.
            flow.OnGameStartedEvent.AddListener(StartGame);
            flow.OnGameEndedEvent.AddListener(EndGame);

            playerBaseSpeed = RemoteVars.Get<float>("player_speed", "base");
            string playerLevelSpeedUnparsed = RemoteVars.Get<string>("player_speed", "level");
            // Culture-invariant parsing keeps '.' as the decimal mark on every device. For
            // example, "1,1.1,1.2" becomes {1, 1.1, 1.2}. An empty or non-numeric entry makes
            // float.Parse throw, which stops the rest of Start.
            playerLevelSpeed = playerLevelSpeedUnparsed.Split(',').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();

            // Patching constant speed.
            if (flow.IsSpeedConstant())
            {
                // In constant-speed modes every level takes level 0's factor, so {1, 1.1, 1.2}
                // becomes {1, 1, 1}. The starting value of 1 is overwritten at i == 0 and never
                // reaches the array.
                float baseSpeed = 1;
                        for (int i = 0; i < playerLevelSpeed.Length; i++)
                {
                    if (i == 0)
                    {
                        baseSpeed = playerLevelSpeed[i];
                    }
                    playerLevelSpeed[i] = baseSpeed;
                }
            }

            followerBaseSpeed = RemoteVars.Get<float>("follower_speed", "base");

            // Sets capacity only; players are added as they spawn.
            allPlayers = new List<Player>(flow.TotalPlayers());

            // The light's yaw is offset by the POV yaw while its pitch and roll are kept. For
            // example, a light at y 50 with a 90-degree POV ends at y 140.
            if (flow.IsRandomizePOV())
            {
                // The POV is picked before any player or follower spawns, because SpawnPlayer,
                // InitializePlayer and SpawnFollowers all read it.
                RandomizePOV();
                // Rotate directional light.
                directionalLight.rotation = Quaternion.Euler(
                    directionalLight.rotation.eulerAngles.x,
                    directionalLight.rotation.eulerAngles.y + pov.eulerAngles.y,
                    directionalLight.rotation.eulerAngles.z
                    );
            }
            // Called before the spawner lists are copied, so the copies reflect the level's state
            // after this initialization.
            LevelController.Instance.InitializeLevel(flow.TotalFollowers());

            // Copies of the level's spawner lists. Chest, player and follower placement all remove
            // entries as they use them, and copying leaves LevelController's own lists intact.
            List<LevelController.PlayerSpawnerPosition> playerSpawnPositions = new List<LevelController.PlayerSpawnerPosition>(LevelController.Instance.playersSpawnerPosition);
            List<LevelController.FollowersSpawnerPosition> followerSpawnPositions = new List<LevelController.FollowersSpawnerPosition>(LevelController.Instance.followersSpawnerPosition);
            List<LevelController.ChestSpawnerPosition> chestSpawnPositions = new List<LevelController.ChestSpawnerPosition>(LevelController.Instance.chestsSpawnerPosition);

            allChests = new List<GameObject>();
            // Places at most five chests, each on a different spawner because a used spawner is
            // removed. With fewer spawners, only that many chests appear and the remaining passes
            // do nothing.
            for (int i = 0; i < 5; i++)
            {
                if (chestSpawnPositions.Count > 0)
                {
                    // Reuses index; its game-mode value is no longer needed.
                    index = UnityEngine.Random.Range(0, chestSpawnPositions.Count);
                    GameObject chest = Instantiate(chestPrefab);
                    // Picks a random point within the spawner's radius. The circle's x and y map
                    // to world x and z, and the height is the spawner centre's plus 0.035.
                    Vector2 offset = UnityEngine.Random.insideUnitCircle * chestSpawnPositions[index].radius;
                    chest.transform.position = chestSpawnPositions[index].center + new Vector3(offset.x, 0.035f, offset.y);// Height tweak
                    chest.transform.rotation = Quaternion.identity;
                    chest.transform.localScale = Vector3.one * 2;
                    chest.SetActive(true);
                    AddToInstantiatedList(chest);
                    chestSpawnPositions.RemoveAt(index);
                    // Every chest reports to the same handler, which hides all of them on the
                    // first collision.
                    chest.GetComponent<ChestComponent>().OnCollideWithPlayerEvent.AddListener(OnPlayerCollideWithChest);
                    allChests.Add(chest);
                }
            }

            // One position per player, consumed from the front: index 0 goes to the local player
            // and the rest to bots in order.
            List<Vector3> spawnPosition = new List<Vector3>(flow.TotalPlayers());
            // The flow chooses one of three placement rules, checked in this order: separate
            // spawners, a shared circle, or the default of random distinct spawners.
            if (flow.SpawnSeparately())
            {
                // Gathers spawner centres; each player then takes a random one, which is removed
                // so no two players share a spot. There must be at least as many spawners as
                // players, since drawing from an empty list fails.
                List<Vector3> temp = new List<Vector3>();
                for (int i = 0; i < playerSpawnPositions.Count; i++)
                {
                    temp.Add(playerSpawnPositions[i].center);
                }
                for (int i = 0; i < flow.TotalPlayers(); i++)
                {
                    int playerPos = UnityEngine.Random.Range(0, temp.Count);
                    Vector3 sPoint = temp[playerPos];
                    // Keeps x and z from the centre but fixes the height at -0.035.
                    sPoint = new Vector3(
                        sPoint.x, -0.035f, // Height tweak
                        sPoint.z);
                    spawnPosition.Add(sPoint);
                    temp.RemoveAt(playerPos);
                }
            }
            else if (flow.SpawnInCircle())
            {
                // One random spawner becomes the centre, and its radius is the circle every player
                // is placed on.
                int centerIndex = UnityEngine.Random.Range(0, playerSpawnPositions.Count);
                float spawnRadius = playerSpawnPositions[centerIndex].radius;

                // Spawn all players in a circle
                float currentRadians = 0;
                // Players are spread evenly by angle. Four players step by π/2, giving 0, 90, 180
                // and 270 degrees: the first sits at the centre plus the radius along z, the next
                // at the centre plus the radius along x. With one player the step is 2π and only
                // angle 0 is used.
                float radiansPerSpawn = Mathf.PI * 2 / flow.TotalPlayers();
                for (int i = 0; i < flow.TotalPlayers(); i++)
                {
                    spawnPosition.Add(new Vector3(
                        playerSpawnPositions[centerIndex].center.x + Mathf.Sin(currentRadians) * spawnRadius,
                        -0.035f, // Height tweak
                        playerSpawnPositions[centerIndex].center.z + Mathf.Cos(currentRadians) * spawnRadius));
                    currentRadians += radiansPerSpawn;
                }
            }
            else
            {
                // Default rule: random distinct spawner centres are taken straight from the copied
                // list, each keeping its own height with no -0.035 adjustment. Again there must be
                // at least one spawner per player.
                for (int i = 0; i < flow.TotalPlayers(); i++)
                {
                    int playerPos = UnityEngine.Random.Range(0, playerSpawnPositions.Count);
                    Vector3 sPoint = playerSpawnPositions[playerPos].center;
                    spawnPosition.Add(sPoint);
                    playerSpawnPositions.RemoveAt(playerPos);
                }
            }

            // Spawn local player
            CurrentPlayerSkinId = SecurePrefs.GetString("user_equipped_cosmetic");
            // Skin and circle ids come from preferences. The skin id was checked above; the circle
            // id is used as stored.
            CurrentPlayerColorId = SecurePrefs.GetString("user_equipped_circle");
            string cosmeticId = CurrentPlayerSkinId;
            string faceId = SecurePrefs.GetString("user_equipped_face");
            // Hair and clothes ids are derived from the skin id by replacing the word cosmetic.
            // For example, cosmetic_3 gives hair_3 and clothes_3, which SpawnPlayer loads from
            // Hairs/Player and Clothes/Player.
            string hairId = cosmeticId.Replace("cosmetic", "hair");
            string clotheId = cosmeticId.Replace("cosmetic", "clothes");
            // A hair colour index of -1 leaves the hair mesh's UVs untouched. Body mesh "1" is the
            // one the cached mesh prefab loads.
            Player player = SpawnPlayer(false, "1", 0, hairId, -1, clotheId, faceId);
            // Only x and z come from the spawn point; the height stays as the prefab set it.
            player.transform.position = new Vector3(
                spawnPosition[0].x, player.transform.position.y, spawnPosition[0].z);
            // Removing index 0 makes the next entry the first bot's position.
            spawnPosition.RemoveAt(0);

            // Human setup points the camera and touch input at this player with the current POV.
            // Functionality is then disabled right after setup, as it is for each bot below.
            InitializePlayer(player, false);
            player.DisableAllFunctionality();
            string playerName = SecurePrefs.GetString("player_name");
            // Empty or missing stored names are shown as Player.
            if (string.IsNullOrEmpty(playerName))
            {
                playerName = "Player";
            }
            player.SetPlayerName(playerName);
            // The circle colours come from the equipped circle id. The third SetSpriteRadius
            // argument is the full player count for the local player; bots pass smaller numbers
            // below.
            Color color = Cosmetics.GetCircleColor(CurrentPlayerColorId);
            Color opacityColor = Cosmetics.GetCircleOpacityColor(SecurePrefs.GetString("user_equipped_circle"));
            player.SetSpriteRadius(color, opacityColor, flow.TotalPlayers());
            // A white rank colour marks the local player; bots use their circle colour instead.
            player.SetRankColor(Color.white);
            allPlayers.Add(player);
            // Sets the field explicitly, because the local variable named player shadows it and is
            // reassigned to each bot below.
            this.player = player;

            // Spawn bots.
            if (flow.TotalPlayers() > 1) // The reason is solo mode DO NOT go into this...
            {
                // Adapting hard bot count.
                int winStreak = SecurePrefs.GetInt("win_streak");
                // The number of hard bots adapts to streaks. Two or more wins adds one hard bot,
                // up to 4; two or more losses removes one, down to 0; each streak that triggers is
                // reset. For example, a stored count of 3 with a win streak of 2 becomes 4. Both
                // rules can fire in one call and cancel out.
                int loseStreak = SecurePrefs.GetInt("lose_streak");
                int hardBotCount = SecurePrefs.GetInt("hard_bot_count");
                if (winStreak >= 2)
                {
                    hardBotCount = Mathf.Min(hardBotCount + 1, 4);
                    SecurePrefs.SetInt("win_streak", 0);
                }
                if (loseStreak >= 2)
                {
                    hardBotCount = Mathf.Max(hardBotCount - 1, 0);
                    SecurePrefs.SetInt("lose_streak", 0);
                }
                // Saved before bots spawn; the per-bot decrement below changes only the local
                // copy.
                SecurePrefs.SetInt("hard_bot_count", hardBotCount);

                //Prepare Bot Appearence Seed
                List<CosmeticsItem> allCosmetics = Cosmetics.GetAllCosmetics();
                // Bot outfits and faces are drawn at random from the full lists, so bots may
                // repeat each other's or the local player's look. Circles are handled separately.
                List<FaceItems> allFaces = Cosmetics.GetAllFaces();
                List<CircleItems> allCircles = Cosmetics.GetAllCircles();
                // Takes the local player's circle out of the bot pool so bots draw other colours.
                for (int i = 0; i < allCircles.Count; i++)
                {
                    if (allCircles[i].id == SecurePrefs.GetString("user_equipped_circle"))
                    {
                        allCircles.RemoveAt(i);
                    }
                }

                // Spawn each bot 1 by 1
                for (int i = 0; i < flow.TotalPlayers() - 1; i++)
                {
                    // Randomize bot appearance
                    int allCosmeticsPos = UnityEngine.Random.Range(0, allCosmetics.Count);
                    // Each bot takes the next position from the front, so positions 1 to N-1 go to
                    // bots in creation order.
                    cosmeticId = allCosmetics[allCosmeticsPos].id;
                    hairId = cosmeticId.Replace("cosmetic", "hair");
                    clotheId = cosmeticId.Replace("cosmetic", "clothes");
                    allCosmeticsPos = UnityEngine.Random.Range(0, allFaces.Count);
                    faceId = allFaces[allCosmeticsPos].id;
                    // Uses the same hair-id derivation and -1 colour index as the local player,
                    // with the bot flag set.
                    player = SpawnPlayer(true, "1", 0, hairId, -1, clotheId, faceId);
                    player.transform.position = new Vector3(
                        spawnPosition[0].x, player.transform.position.y, spawnPosition[0].z);
                    spawnPosition.RemoveAt(0);

                    // Initialize bot
                    Difficulty botDifficulty = Difficulty.Null;
                    if (hardBotCount > 0)
                    {
                        botDifficulty = Difficulty.Hard;
                    }
                    else
                    {
                        // Integer Range excludes the upper bound, so the roll is 1 to 100. A roll
                        // of 71 to 100 (30 values) gives Normal, and 1 to 70 gives Easy.
                        botDifficulty = UnityEngine.Random.Range(1, 101) > 70 ? Difficulty.Normal : Difficulty.Easy;
                    }

                    // tracking bot difficulty
                    if (botDifficulty == Difficulty.Easy)
                    {
                        // Weights 1, 2 and 3 feed totalBotDifficulty. Null never reaches this
                        // point, because every branch above assigns a level.
                        totalBotDifficulty += 1;
                    }
                    else if (botDifficulty == Difficulty.Normal)
                    {
                        totalBotDifficulty += 2;
                    }
                    else if (botDifficulty == Difficulty.Hard)
                    {
                        totalBotDifficulty += 3;
                    }

                    // Adds an NPC component with this difficulty and registers it with NPCManager,
                    // which StartGame sets up later.
                    InitializePlayer(player, true, botDifficulty);
                    // Can go negative once the hard bots are placed; the > 0 check treats that the
                    // same as zero.
                    hardBotCount--;
                    player.DisableAllFunctionality();
                    // Picks a random name and removes it, so the same pool entry is not drawn
                    // again in this match.
                    int allBotNamesPos = UnityEngine.Random.Range(0, allBotNames.Count);
                    player.SetPlayerName(allBotNames[allBotNamesPos]);
                    allBotNames.RemoveAt(allBotNamesPos);
                    // Picks a random remaining circle and removes it after use, so no two bots
                    // share one. There must be at least as many circles left as bots.
                    int allCirclePos = UnityEngine.Random.Range(0, allCircles.Count);
                    color = Cosmetics.GetCircleColor(allCircles[allCirclePos].id);
                    opacityColor = Cosmetics.GetCircleOpacityColor(allCircles[allCirclePos].id);
                    // The radius argument counts down by bot order. With four players, the local
                    // player passes 4 and the bots pass 3, 2 and 1.
                    player.SetSpriteRadius(color, opacityColor, flow.TotalPlayers() - (i + 1));
                    player.SetRankColor(color);
                    allPlayers.Add(player);
                    allCircles.RemoveAt(allCirclePos);
                }
            }

            // =============== Setup ===============

            flow.InitializeAfterPlayerSpawned(this.player, allPlayers);

            // Spawn followers
            faceId = "face_default";
            // InitializeAfterPlayerSpawned has just received the local player and the full player
            // list. Followers are spawned next with body, hair and clothes id "1", colour index 0
            // and the default face, using up entries of the copied follower spawner list.
            SpawnFollowers(followerSpawnPositions, flow.StartsWithFollower(), flow.TotalFollowers(), "1", 0, "1", 0, "1", faceId);

            // Hides the fade overlay with an empty completion callback; the rest of Start does not
            // wait for it.
            FadeController.Hide(()=>{
            });
            
            // Give starter follower
            if (flow.StartsWithFollower())
            {
                // Remote flag: a value of 1 makes the human's starter count grow with level, and
                // any other value gives one starter.
                bool isUsingMultiplier = RemoteVars.Get<int>("followers_count_by_level", "add_followers_by_level") == 1;

                for (int i = 0; i < allPlayers.Count; i++)
                {
                    Player p = allPlayers[i];

                    // get starting follower count
                    int startFollowerCount = 1;
                    if (!p.IsBot)
                    {
                        // The level is clamped to the range 0 to maxLevel before adding one. For
                        // example, level 3 gives 4 starters, and a level above maxLevel gives
                        // maxLevel + 1. Bots always get 1.
                        startFollowerCount = isUsingMultiplier ? Mathf.Clamp(UserData.Level, 0, UserData.maxLevel) + 1 : 1;
                    }

                    for (int j = 0; j < startFollowerCount; j++)
                    {
                        FollowerComponent follower = null;
                        // Finds the first follower without a leader. The search restarts from the
                        // front each time, which works because the chosen follower gets a leader
                        // below.
                        for (int j2 = 0; j2 < allFollowers.Count; j2++)
                        {
                            if (allFollowers[j2].currentLeader == null)
                            {
                                follower = allFollowers[j2];
                                break;
                            }
                        }
                        // When every follower already has a leader, the remaining starters for
                        // this player and later ones are skipped without error.
                        if (follower != null)
                        {
                            p.AddFollower(follower, false);
                            // The follower is placed at a random point within the leader's current
                            // radius on the ground plane, then pushed toward the leader at
                            // follower base speed.
                            Vector3 offset = UnityEngine.Random.insideUnitCircle * p.CurrentRadius;
                            offset = new Vector3(offset.x, 0, offset.y);
                            follower.transform.position = p.transform.position + offset;
                            follower.rb.velocity = (p.transform.position - follower.rb.transform.position).normalized * followerBaseSpeed;
                            // Physics is switched on and the collider made solid, so the follower
                            // moves as a rigidbody.
                            follower.rb.isKinematic = false;
                            follower.col.isTrigger = false;
                            // Setting currentLeader is what takes this follower out of later
                            // free-follower searches.
                            follower.currentLeader = p;
                        }
                    }
                }
            }

            // Bonus followers go to the local player only, after every player's starters. The
            // counter drops even when no free follower remains, so the loop always ends. For
            // example, a bonus of 3 with one free follower assigns one and discards two.
            while (additionalFollowerCount > 0)
            {
                FollowerComponent follower = null;
                for (int j2 = 0; j2 < allFollowers.Count; j2++)
                {
                    if (allFollowers[j2].currentLeader == null)
                    {
                        follower = allFollowers[j2];
                        break;
                    }
                }
                if (follower != null)
                {
                    this.player.AddFollower(follower, false);
                    Vector3 offset = UnityEngine.Random.insideUnitCircle * this.player.CurrentRadius;
                    offset = new Vector3(offset.x, 0, offset.y);
                    follower.transform.position = this.player.transform.position + offset;
                    follower.rb.velocity = (this.player.transform.position - follower.rb.transform.position).normalized * followerBaseSpeed;
                    follower.rb.isKinematic = false;
                    follower.col.isTrigger = false;
                    follower.currentLeader = this.player;
                }
                additionalFollowerCount--;
            }
            
            if (OnInitialized != null)
            {
                OnInitialized.Invoke();
            }
            // The loop already brought positive values to zero; this also clears a negative value,
            // after the listeners have run.
            additionalFollowerCount = 0;
        }

        /// <summary>
        /// Integer Range excludes the upper bound, so pos is 1 to 4 with equal chance, mapping to a
        /// yaw of 0, 90, 180 or 270 degrees.
        /// </summary>
        void RandomizePOV()
        {
            int pos = UnityEngine.Random.Range(1, 5);
            if (pos == 1)
            {
                pov = Quaternion.Euler(0, 0, 0);
            }
            else if (pos == 2)
            {
                pov = Quaternion.Euler(0, 90, 0);
            }
            else if (pos == 3)
            {
                pov = Quaternion.Euler(0, 180, 0);
            }
            else
            {
                pov = Quaternion.Euler(0, 270, 0);
            }
        }

        /// <summary>
        /// Builds one character from the shared player prefab, the cached body mesh, a face,
        /// optional hair and clothes, the speed table and the POV. It returns null when the player
        /// or mesh prefab fails to load. Hair and clothes are each skipped when their prefab is
        /// missing. The result is added to the instantiated list.
        /// </summary>
        private Player SpawnPlayer(bool isBot, string bodyMeshId, int bodyColorIndex, string hairMeshId, int hairColorIndex, string clotheMeshId, string faceId)
        {
            if (playerPrefab == null)
            {
                playerPrefab = Resources.Load<GameObject>("Players/player");
            }

            if (playerMeshPrefab == null)
            {
                playerMeshPrefab = Resources.Load<GameObject>("PlayersMesh/player_" + bodyMeshId);
            }
                
            // Loaded on every call, unlike the body prefab, because the ids vary per character.
            // For example, hair_3 loads Hairs/Player/hair_3.
            GameObject hairPrefab = Resources.Load<GameObject>("Hairs/Player/" + hairMeshId);
            GameObject clothePrefab = Resources.Load<GameObject>("Clothes/Player/" + clotheMeshId);
            if (playerPrefab != null && playerMeshPrefab != null)
            {  
                Player player = Instantiate(playerPrefab).GetComponent<Player>();
                // Each level's speed factor comes from the parsed remote table at the same index.
                for (int i=0; i < player.levelUpData.Length; i++)
                {
                    player.levelUpData[i].percentageFromBaseSpeed = playerLevelSpeed[i];
                }
                
                // The mesh is created separately and passed to the player together with hair and
                // clothes; attaching them is left to SetPlayerMesh.
                GameObject meshObj = Instantiate(playerMeshPrefab);
                
                // Update Face
                PlayerFaceUpdater faceUpdater = meshObj.GetComponent<PlayerFaceUpdater>();
                if (faceUpdater != null)
                {
                    faceUpdater.UpdateFace(faceId);
                }

                // The mesh prefab must have a child named skin_1: Find returns null otherwise, and
                // GetComponent then throws. This filter is replaced by the hair's filter when the
                // hair is recoloured.
                MeshFilter faceTriggerMesh = meshObj.transform.Find("skin_1").GetComponent<MeshFilter>();

                GameObject hairObj = null;
                GameObject clotheObj = null;
                
                //Set Color
                if (hairPrefab != null)
                {
                    hairObj = Instantiate(hairPrefab);
                    hairObj.name = "hair";
                    
                    // Recolouring runs only for a real colour index. Both SpawnPlayer calls in
                    // Start pass -1, so player hair keeps its authored UVs.
                    if (hairColorIndex != -1) {
                        faceTriggerMesh = null;
                        faceTriggerMesh = hairObj.GetComponent<MeshFilter>();
                        
                        //set UV
                        if (faceTriggerMesh != null)
                        {
                            // MeshFilter.mesh returns an instanced mesh, so rewriting its UVs
                            // affects only this object.
                            Mesh mesh = faceTriggerMesh.mesh;
                            Vector2[] uv = mesh.uv;
                            for (int i = 0; i < uv.Length; i++) {
                                // Every UV points at the centre of one cell in an 8 by 8 palette
                                // of 0.125-wide cells, which paints the whole mesh one colour. For
                                // example, index 10 is column 2, row 1, giving (0.3125, 0.1875).
                                uv[i] = new Vector2((hairColorIndex % 8) * 0.125f + 0.0625f, Mathf.FloorToInt(hairColorIndex / 8) * 0.125f + 0.0625f);
                            }

                            mesh.uv = uv;
                        }
                    }
                }

                if (clothePrefab != null)
                {
                    clotheObj = Instantiate(clothePrefab);
                }

                // Records the ids, hands over the built meshes, marks bot status, and turns the
                // mesh to the POV before refreshing the arrow direction.
                player.SetBodyPartsID(bodyMeshId, hairMeshId, clotheMeshId);
                player.SetPlayerMesh(meshObj, clotheObj, hairObj);
                player.SetBot(isBot);
                player.RotateMesh(pov, true);
                player.ForceUpdateArrowDirection();
                // Registers only the player's root object; the mesh, hair and clothes are separate
                // instantiations that are not added here.
                AddToInstantiatedList(player.gameObject);

                return player;
            }
            return null;
        }

        /// <summary>
        /// Humans get the camera target and touch input, both using the current POV. Bots instead
        /// get an NPC component carrying the difficulty, registered with NPCManager. Difficulty
        /// defaults to Null and is used only for bots.
        /// </summary>
        private void InitializePlayer(Player player, bool isBot, Difficulty difficulty = Difficulty.Null)
        {
            if (!isBot)
            {
                SceneSingleton<CameraController>.Instance.SetTarget(player.transform, pov);
                SceneSingleton<TouchController>.Instance.SetPlayer(player, pov);
            }
            else
            {
                NPC npc = player.gameObject.AddComponent<NPC>();
                npc.Difficulty = difficulty;
                NPCManager.Instance.AddNPC(npc);
            }
        }

        /// <summary>
        /// Spawns followers specified.
        /// </summary>
        /// <param name="positions">All available spawn points.</param>
        /// <param name="playerStartsWithFollower">Whether each player should have a follower</param>
        /// <param name="maxCount">Follower count</param>
        public void SpawnFollowers(List<LevelController.FollowersSpawnerPosition> positions, 
            bool playerStartsWithFollower, int maxCount, 
            string bodyMeshId, int bodyColorIndex, string hairMeshId, int hairColorIndex, string clotheMeshId, string faceId)
        {
            // Creates exactly maxCount followers and replaces allFollowers with a new list of that
            // capacity. Prefabs load once per call, and the follower paths prefix hair_ and
            // clothes_ to the ids, so "1" loads Hairs/Follower/hair_1 and
            // Clothes/Follower/clothes_1. All followers share one appearance; only position and
            // seed differ. A maxCount of 0 leaves an empty list.
            int i = 0;
            GameObject prefab = Resources.Load<GameObject>("Followers/follower");
            GameObject meshPrefab = Resources.Load<GameObject>("FollowersMesh/follower_" + bodyMeshId);
            GameObject hairPrefab = Resources.Load<GameObject>("Hairs/Follower/hair_" + hairMeshId);// Hairs
            GameObject clothePrefab = Resources.Load<GameObject>("Clothes/Follower/clothes_" + clotheMeshId);// Clothes
            allFollowers = new List<FollowerComponent>(maxCount);
            while (i < maxCount)
            {
                FollowerComponent follower = Instantiate(prefab).GetComponent<FollowerComponent>();
                // The mesh is parented with its world position kept, then reset to the follower's
                // origin and unit scale.
                GameObject meshObj = Instantiate(meshPrefab);
                
                meshObj.transform.SetParent(follower.transform, true);
                meshObj.transform.localPosition = Vector3.zero;
                meshObj.transform.localScale = Vector3.one;
                // Each direct child of the mesh is also reset to unit scale.
                for (int j = 0; j < meshObj.transform.childCount; j++)
                {
                    meshObj.transform.GetChild(j).transform.localScale = Vector3.one;
                }

                //Set Replaceable Object
                MeshFilter faceTriggerMesh = meshObj.transform.Find("skin_1").GetComponent<MeshFilter>();
                // Update Face
                PlayerFaceUpdater faceUpdater = meshObj.transform.GetComponent<PlayerFaceUpdater>();
                // The face is set only when the mesh carries a PlayerFaceUpdater.
                if (faceUpdater != null)
                {
                    faceUpdater.UpdateFace(faceId);
                }

                //Set Hair
                GameObject hairObj = Instantiate(hairPrefab);
                // Named hair and parented under the mesh at its origin with unit scale.
                hairObj.name = "hair";
                hairObj.transform.SetParent(meshObj.transform);
                hairObj.transform.localPosition = Vector3.zero;
                hairObj.transform.localScale = Vector3.one;
                    
                faceTriggerMesh = null;
                faceTriggerMesh = hairObj.GetComponent<MeshFilter>();
                
                //set UV
                if (faceTriggerMesh != null)
                {
                    // MeshFilter.mesh gives an instanced mesh, so each follower's hair UVs are
                    // rewritten independently. With colour index 0 from Start, every UV becomes
                    // (0.0625, 0.0625).
                    Mesh mesh = faceTriggerMesh.mesh;
                    Vector2[] uv = mesh.uv;
                    for (int j = 0; j < uv.Length; j++) {
                        uv[j] = new Vector2((hairColorIndex % 8) * 0.125f + 0.0625f, Mathf.FloorToInt(hairColorIndex / 8) * 0.125f + 0.0625f);
                    }

                    mesh.uv = uv;
                }
                
                //Set Clothe
                GameObject clotheObj = Instantiate(clothePrefab);
                // Clothes get the same parenting and reset as the hair.
                clotheObj.name = "clothe";
                clotheObj.transform.SetParent(meshObj.transform);
                clotheObj.transform.localPosition = Vector3.zero;
                clotheObj.transform.localScale = Vector3.one;
                
                // find spawn position
                int spawnPos = UnityEngine.Random.Range(0, positions.Count);
                // Picks a random spawner area; the point is uniform within its rectangle, with
                // width along x and height along z around the centre.
                LevelController.FollowersSpawnerPosition spawn = positions[spawnPos];
                float x = UnityEngine.Random.Range(spawn.center.x - (spawn.width / 2), spawn.center.x + (spawn.width/2));
                float y = UnityEngine.Random.Range(spawn.center.z - (spawn.height / 2), spawn.center.z + (spawn.height/2));
                // Each area counts its followers. The counted entry is written back into the list
                // and removed once it reaches its maximum, so later followers go to areas with
                // room. This edits the caller's list, which must not run empty before maxCount
                // followers are placed.
                spawn.currentFollowersCount++;
                // replace with the updated one
                positions[spawnPos] = spawn;
                // remove it if it reaches limit
                if (spawn.currentFollowersCount >= spawn.maxFollowersCount)
                {
                    positions.Remove(spawn);
                }

                follower.gameObject.SetActive(true);
                follower.transform.position = new Vector3(x, 0, y);
                // Random per-follower value between 0.5 and 1.
                follower.seed = UnityEngine.Random.Range(0.5f, 1f);

                // Set hair and clothes
                FollowerBodyParts followerBodyParts = follower.GetComponent<FollowerBodyParts>();
                // Hands the hair and clothes ids and objects to FollowerBodyParts when that
                // component is present.
                if (followerBodyParts != null)
                {
                    followerBodyParts.SetHair(hairMeshId, hairObj);
                    followerBodyParts.SetClothe(clotheMeshId, clotheObj);
                }

                AddToInstantiatedList(follower.gameObject);
                allFollowers.Add(follower);
                // Turns the mesh to face opposite the POV yaw while keeping its pitch and roll.
                // For example, a POV of 90 gives a yaw of -90.
                meshObj.transform.rotation = Quaternion.Euler(meshObj.transform.eulerAngles.x, pov.eulerAngles.y - 180, meshObj.transform.eulerAngles.z);
                i++;

                if (i >= maxCount)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Handler shared by every chest. The first collision hides all chests and sets
        /// shouldShowChest; later calls hide them again and leave the flag true.
        /// </summary>
        public void OnPlayerCollideWithChest()
        {
            for (int i = 0; i < allChests.Count; i++)
            {
                allChests[i].SetActive(false);
            }
            shouldShowChest = true;
        }

        /// <summary>
        /// Registers a spawned object once. The dictionary check turns repeats from Start or the
        /// flow's event into no-ops, and the list keeps the order of first registration.
        /// </summary>
        public void AddToInstantiatedList(GameObject go)
        {
            if (allInstantiatedGameObjectDict.ContainsKey(go))
            {
                return;
            }
            allInstantiatedGameObject.Add(go);
            allInstantiatedGameObjectDict.Add(go, true);
        }

        /// <summary>
        /// Runs when the flow raises its started event. NPCManager.Setup comes after every bot NPC
        /// was registered in Start.
        /// </summary>
        private void StartGame()
        {
            gameStarted = true;
            NPCManager.Instance.Setup();
        }

        /// <summary>
        /// Finishing position 1 is a win. Wins outside Solo mode are counted under rate_total_win.
        /// When the value AddInt returns reaches 10, the counter resets, rate_first_time is set and
        /// ShowRateUs is called, which happens on every tenth counted win.
        /// </summary>
        private void EndGame(int playerFinishPos)
        {
            gameEnded = true;
            // Trigger the rate us
            if (playerFinishPos == 1)
            {
                if (gameMode != GameMode.Solo)
                {
                    int totalWin = SecurePrefs.AddInt("rate_total_win", 1);
                    if (totalWin >= 10)
                    {
                        SecurePrefs.SetInt("rate_total_win", 0);
                        SecurePrefs.SetBool("rate_first_time", true);
                        AppController.Instance.ShowRateUs(null);
                    }
                }
            }
            
            // After the win check, the flow receives every registered object, and then missions
            // are reset and saved.
            flow.SetAllInstantiatedObject(allInstantiatedGameObject);
            MissionSet.Current.ResetMissions();
            MissionSet.Save();
        }
    }
}
