/*
 * Holds the game's shared data. At singleton init it loads the Level, Obstacle and Prop CSV tables
 * once, and it turns their rows into typed GameData objects by reflection. It also exposes player
 * progress, the chosen skin and server-side user info. Level progress and skin index live in
 * PlayerPrefs; user and rank info are fetched from the rank service on every read, and ad
 * placement settings are read from the ads configuration on every read. The ad checks combine
 * those settings with the level count from the Level table, so ReadCsvFiles must have run before
 * IsAdsCanShow or any ad list is used.
 */
using System;
using System.Collections.Generic;
using welvabex;
using UnityEngine;
using EvriDor.Tools;
using EvriDor.UI;

namespace EvriDor.Managers
{
    public class DataManager : WSingleton<DataManager>, IMsgReceiver
    {
        /// <summary>
        /// Each member name matches the ad position key that the matching Ads...StartLevel and
        /// Ads...InterLevel getters pass to the ads configuration.
        /// </summary>
        public enum AdsType
        {
            level_fail,
            level_win,
            pause
        }

        /// <summary>
        /// Maps a table name from csvFileNames to the row dictionary CSVReader produced, keyed by
        /// row ID with the row's cells as values; filled once by ReadCsvFiles.
        /// </summary>
        private Dictionary<string, Dictionary<string, string[]>> csvFileDicts;
        /// <summary>
        /// Lazily built cache for GetStoryLevelIDs; it is null until the first call and is not
        /// rebuilt afterwards.
        /// </summary>
        private List<string> storyLevelIDs;

        /// <summary>
        /// The csv file names.
        /// </summary>
        private string[] csvFileNames =
        {
            "Level", "Obstacle", "Prop"
        };

        private DataManager()
        {
            csvFileDicts = new Dictionary<string, Dictionary<string, string[]>>();
        }

        public int[] Diamond_SignInRewards { get; set; }
        public int[] Diamond_RevivePrizes { get; set; }

        public string CurrentBgFiles { get; set; }
        public int CurrentComboBlockCount { get; set; }

        public int CurrentBlockCount { get; set; }
        public int CurrentIniBlockCount { get; set; }
        public int CurrentIniComboCount { get; set; }

        public int CurrentFloorAmount { get; set; }
        public int CurrentFloorOfGirl { get; set; }
        public Material PlayerBallMat { get; set; }
        public Material CurrentDebrisMat { get; set; }
        public Material CurrentColumnMat { get; set; }
        public Material CurrentBallMat { get; set; }
        public Material CurrentBallEffMat { get; set; }
        public ParticleSystem CurrentBallSplash { get; set; }
        public ParticleSystem CurrentBallBloodBlock { get; set; }
        public string CurrentPlayerBall { get; set; }

        /// <summary>
        /// Read by the awaken listener in GameLoader: when false, one awaken ad is skipped and the
        /// flag is set back to true.
        /// </summary>
        public static bool allowAwakenAds = true;
        private GameUserInfo userInfo;

        /// <summary>
        /// Gets the user info from server.
        /// </summary>
        /// <value>The user info.</value>
        public GameUserInfo UserInfo
        {
            get
            {
                // Every read queries the rank service again and overwrites the cached field, so
                // repeated reads, as in HasInfinteHighScore, each make a call.
                userInfo = WelvaBexRank.getSelfInfo(Tools.Tools.mode_id);
                return userInfo;
            }
            set
            {
                userInfo = value;
                // Stores the value locally first, then submits it; the callback logs on return
                // code 0, shows a toast on -1 and does nothing for any other code.
                WelvaBexRank.submitUserInfo(Tools.Tools.mode_id, userInfo, retCode =>
                {
                    if (retCode == 0)
                    {
                        // Goods ID 1001 is the same ID that GameLoader.InitRank seeds with a
                        // default count of 50.
                        Debug.Log("submit USER INFO SUCCESS\n"
                        + "UserInfo: User_id: " + userInfo.user_id + " User_name: " + userInfo.user_name
                        + " Sex: " + userInfo.sex + " Head_id: " + userInfo.head_id + " Score: "
                        + userInfo.score + " Score_week: " + userInfo.score_week + " Diamonds: " +
                        userInfo.goodses[1001]);
                    }
                    else if (retCode == -1)
                    {
                        Debug.Log("Network Error! Submit UserInfo failed.");
                        LyGames.showToast("网络异常，更新用户信息失败");
                    }
                });
            }
        }

        private int currentSkinIndex;

        /// <summary>
        /// Gets or sets the index of the current skin.
        /// </summary>
        /// <value>The index of the current skin.</value>
        public int CurrentSkinIndex
        {
            get
            {
                // A saved value overrides the field; with no saved key, the field's last assigned
                // value (0 at start) is returned.
                if (PlayerPrefs.HasKey("CurrentSkinIndex"))
                    currentSkinIndex = PlayerPrefs.GetInt("CurrentSkinIndex");
                return currentSkinIndex;
            }
            set
            {
                GlobalManager.Instance.resMgr.skinUIGO.GetComponent<SkinUI>()
                    .RefreshItemShow(currentSkinIndex);
                // The new index is saved to PlayerPrefs and then used to index SkinData.skinName,
                // so it must be a valid index into that array.
                currentSkinIndex = value;
                PlayerPrefs.SetInt("CurrentSkinIndex", currentSkinIndex);
                // All four skin assets come from the same skin name: for example, index 2 loads
                // material "PlayerBall/" + skinName[2] plus the "splash_" and "bloodBlock_"
                // particle systems for that name.
                CurrentBallMat = GlobalManager.Instance.resMgr.GetMaterial("PlayerBall/" + SkinData.skinName[currentSkinIndex]);
                CurrentBallEffMat = GlobalManager.Instance.resMgr.GetBallEffMat(SkinData.skinName[currentSkinIndex]);
                CurrentBallSplash = GlobalManager.Instance.resMgr.CreateParticleSystem("splash_" +
                                                                       SkinData.skinName[currentSkinIndex]);
                CurrentBallBloodBlock = GlobalManager.Instance.resMgr.CreateParticleSystem("bloodBlock_" +
                                                                           SkinData.skinName[currentSkinIndex]);
            }
        }

        /// <summary>
        /// Gets or sets the current level info.
        /// </summary>
        /// <value>The current level info.</value>
        public int CurrentLevelID
        {
            get
            {
                // Stored under the HighestLevel key and defaults to 1 when nothing was saved; the
                // setter overwrites it with any value, not only higher ones.
                if (PlayerPrefs.HasKey("HighestLevel")) return PlayerPrefs.GetInt("HighestLevel");
                return 1;
            }
            set { PlayerPrefs.SetInt("HighestLevel", value); }
        }

        public List<GameRankUserInfo> WeekRankInfo
        {
            get
            {
                // Fetches the weekly ranking on each read and replaces rankUserInfos with the
                // result.
                rankUserInfos = WelvaBexRank.getRankInfo(Tools.Tools.mode_id, "week");
                return rankUserInfos;
            }
        }

        private List<GameRankUserInfo> rankUserInfos;
        public int AdsFailStartLevel
        {
            get
            {
                // The start level and interval for level_fail are read from the ads configuration
                // on every access, defaulting to 1 and 0; the win and pause getters below follow
                // the same pattern.
                adsFailStartLevel = LyAds.getAdPositionParamInt("level_fail", "startLevel", 1);
                Debug.Log("========AdsFailStartLevel========" + adsFailStartLevel);

                return adsFailStartLevel;
            }
        }

        public int AdsFailInterLevel
        {
            get
            {
                adsFailInterLevel = LyAds.getAdPositionParamInt("level_fail", "intervalLevel", 0);
                return adsFailInterLevel;
            }
        }

        public int AdsWinStartLevel
        {
            get
            {
                adsWinStartLevel = LyAds.getAdPositionParamInt("level_win", "startLevel", 1);
                return adsWinStartLevel;
            }
        }

        public int AdsWinInterLevel
        {
            get
            {
                adsWinInterLevel = LyAds.getAdPositionParamInt("level_win", "intervalLevel", 0);
                return adsWinInterLevel;
            }
        }

        public int AdsPauseStartLevel
        {
            get
            {
                adsPauseStartLevel = LyAds.getAdPositionParamInt("pause", "startLevel", 1);
                return adsPauseStartLevel;
            }
        }

        public int AdsPauseInterLevel
        {
            get
            {
                adsPauseInterLevel = LyAds.getAdPositionParamInt("pause", "intervalLevel", 0);
                return adsPauseInterLevel;
            }
        }

        List<int> failAdsShowArr = new List<int>();
        public List<int> FailAdsShowArr
        {
            get
            {
                // Appends start, start+interval, and so on while below GetLevelAmount. For
                // example, start 3, interval 5 and 20 levels append 3, 8, 13, 18. A zero or
                // negative interval appends only the start level, a start at or above the level
                // amount appends nothing, and entries go onto the existing list on each read.
                for (int i = AdsFailStartLevel; i < GetLevelAmount(); i += AdsFailInterLevel)
                {
                    failAdsShowArr.Add(i);
                    if (AdsFailInterLevel <= 0) break;
                }
                return failAdsShowArr;
            }
        }

        List<int> winAdsShowArr = new List<int>();
        public List<int> WinAdsShowArr
        {
            get
            {
                // Same stepping as FailAdsShowArr, using the level_win settings.
                for (int i = AdsWinStartLevel; i < GetLevelAmount(); i += AdsWinInterLevel)
                {
                    winAdsShowArr.Add(i);
                    if (AdsWinInterLevel <= 0) break;
                }
                return winAdsShowArr;
            }

        }

        List<int> pauseAdsShowArr = new List<int>();
        public List<int> PauseAdsShowArr
        {
            get
            {
                // Same stepping as FailAdsShowArr, using the pause settings.
                for (int i = AdsPauseStartLevel; i < GetLevelAmount(); i += AdsPauseInterLevel)
                {
                    pauseAdsShowArr.Add(i);
                    if (AdsPauseInterLevel <= 0) break;
                }
                return pauseAdsShowArr;
            }
        }
        private int adsFailStartLevel;
        private int adsFailInterLevel;
        private int adsWinStartLevel;
        private int adsWinInterLevel;
        private int adsPauseStartLevel;
        private int adsPauseInterLevel;

        /// <summary>
        /// Picks the start level, interval and level list for the given ad position; a value
        /// outside the three cases falls to default and returns false.
        /// </summary>
        public bool IsAdsCanShow(AdsType adsType)
        {
            bool showUpAd = false;
            switch (adsType)
            {
                case AdsType.level_fail:
                    showUpAd = IsAdsShow(AdsFailStartLevel,AdsFailInterLevel, FailAdsShowArr);
                    break;
                case AdsType.level_win:
                    showUpAd = IsAdsShow(AdsWinStartLevel, AdsWinInterLevel, WinAdsShowArr);
                    break;
                case AdsType.pause:
                    showUpAd = IsAdsShow(AdsPauseStartLevel, AdsPauseInterLevel, PauseAdsShowArr);
                    break;
                default:
                    
                    break;

            }
            return showUpAd;
        }

        bool IsAdsShow(int startLevel, int interLevel, List<int> arr)
        {
            // True only when the current level has reached the start level and appears in the
            // list. With list 3, 8, 13, 18, level 8 gives true and level 9 false. interLevel is
            // not read here; its effect is already in the list.
            if (CurrentLevelID >= startLevel)
            {
                for (int i = 0; i < arr.Count; i++)
                {
                    if (arr[i] == CurrentLevelID)
                    {
                        return true;
                    }
                }
            }
            return false;

        }
        #region Object Base

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();

            // Tables are read first so csvFileDicts is filled before the message handler
            // registered by RegisterEvent can run.
            ReadCsvFiles();
            LoadGameData();
            RegisterEvent();
        }

        /// <summary>
        /// Registers the event.
        /// </summary>
        private void RegisterEvent()
        {
            // Messages named EVENTNAME_USERINFO are routed to SetUserInfo with their arguments.
            MsgDispatcher.RegisterLogicMsg(this, "EVENTNAME_USERINFO", SetUserInfo);
        }


        /// <summary>
        /// Sets the user info.
        /// </summary>
        /// <param name="args">A args.</param>
        private void SetUserInfo(object[] args)
        {
            Debug.Log("SetUserInfo event registered!");
            // Each argument is cast and assigned, so every argument triggers a submit and the last
            // one remains as userInfo; an argument that is not a GameUserInfo throws
            // InvalidCastException.
            foreach (var arg in args)
            {
                UserInfo = (GameUserInfo) arg;
            }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Reads the csv files.
        /// </summary>
        private void ReadCsvFiles()
        {
            // Builds a jar:file URL into the assets folder inside the application archive, which
            // is the path layout of an Android APK.
            string path = "jar:file://" + Application.dataPath + "!/assets/";

            for (int i = 0; i < csvFileNames.Length; i++)
            {
                string[] headers = new string[0];
                string[] keys = new string[0];
                string WWWPath = path + csvFileNames[i] + ".csv";
                WWW reader = new WWW(WWWPath);
                // Spins until the request completes, so each table is parsed before the loop moves
                // on.
                while (!reader.isDone)
                {
                }

                // headers and keys are passed by ref but not used afterwards; only the returned
                // row dictionary is kept.
                Dictionary<string, string[]> csvDict = CSVReader.Instance.LoadFile(reader.text, ref headers, ref keys);
                // Dictionary.Add throws if the same table name is added twice.
                csvFileDicts.Add(csvFileNames[i], csvDict);
            }
        }


        /// <summary>
        /// Loads the game data.
        /// </summary>
        private void LoadGameData()
        {
            //param
            Diamond_SignInRewards = DataSetter.Instance.diamond_SignInRewards;
            Diamond_RevivePrizes = DataSetter.Instance.diamond_RevivePrizes;
        }


        /// <summary>
        /// The debug function which can generate fake rank info
        /// </summary>
        private void GenerateFakeRankInfo()
        {
            // Builds 100 entries with a random rank from 1 to 100, an ID from 1000 to 9998, a
            // guest name built from that ID, head 0 or 1 and a score from 100 to 999, then
            // replaces rankUserInfos; the next WeekRankInfo read overwrites them.
            List<GameRankUserInfo> lst = new List<GameRankUserInfo>();
            for (int i = 0; i < 100; i++)
            {
                GameRankUserInfo rankingUserInfo = new GameRankUserInfo();
                rankingUserInfo.rank_id = UnityEngine.Random.Range(1, 101);
                rankingUserInfo.user_id = UnityEngine.Random.Range(1000, 9999).ToString();
                rankingUserInfo.user_name = "游客" + rankingUserInfo.user_id;
                rankingUserInfo.head_id = UnityEngine.Random.Range(0, 2).ToString();
                rankingUserInfo.score = UnityEngine.Random.Range(100, 1000).ToString();
                lst.Add(rankingUserInfo);
            }

            rankUserInfos = lst;
        }

        #endregion

        #region Public Methods

        public bool HasInfinteHighScore()
        {
            // True when the server score is neither empty nor "0"; each UserInfo read here queries
            // the rank service.
            return !(String.IsNullOrEmpty(UserInfo.score) || UserInfo.score == "0");
        }

        public void SetLevelID(int levelID)
        {
            CurrentLevelID = levelID;
        }

        public void SetFloorAmount(int amount)
        {
            CurrentFloorAmount = amount;
        }

        /// <summary>
        /// Sets the background file.
        /// </summary>
        /// <param name="fileName">File name.</param>
        public void SetBgFiles(string fileName)
        {
            CurrentBgFiles = fileName;
        }

        public void SetComboBlockCount(int count)
        {
            CurrentComboBlockCount = count;
        }

        public void SetBlockCount(int count)
        {
            CurrentBlockCount = count;
        }

        /// <summary>
        /// Resets the player data.
        /// </summary>
        public void ResetPlayerScore()
        {
            CurrentBlockCount = 0;
            CurrentComboBlockCount = 0;
            CurrentIniBlockCount = 0;
            // The combo count restarts at 1, while the block counters restart at 0.
            CurrentIniComboCount = 1;
        }

        /// <summary>
        /// Gets the level amount.
        /// </summary>
        /// <returns>The level amount.</returns>
        public int GetLevelAmount()
        {
            // Row count of the Level table minus 3; for example, 53 rows give 50. This value is
            // the upper bound of the ad level lists.
            return csvFileDicts[GameDataType.Level.ToString()].Count - 3;
        }


        /// <summary>
        /// Gets the story level I ds.
        /// </summary>
        /// <returns>The story level I ds.</returns>
        public List<string> GetStoryLevelIDs()
        {
            if (storyLevelIDs == null)
            {
                storyLevelIDs = new List<string>();
                var keys = new string[csvFileDicts[GameDataType.Level.ToString()].Count];
                // Copies the keys into an array and keeps those containing "story", matched
                // case-sensitively.
                csvFileDicts[GameDataType.Level.ToString()].Keys.CopyTo(keys, 0);

                for (int i = 0; i < keys.Length; i++)
                {
                    if (keys[i].Contains("story"))
                    {
                        storyLevelIDs.Add(keys[i]);
                    }
                }
                Debug.Log("Story levelID amount: " + storyLevelIDs.Count);
            }
            return storyLevelIDs;
        }

        /// <summary>
        /// Gets the data of the given type and ID.
        /// </summary>
        /// <returns>The data.</returns>
        /// <param name="type">Data type.</param>
        /// <param name="ID">Row ID.</param>
        public GameData GetCurrentData(GameDataType type, string ID)
        {
            // The enum member name is both the table key and the name of the class to create:
            // GameDataType.Level reads table "Level" and creates type "Level".
            string className = Enum.GetName(typeof(GameDataType), type);
            // This lookup sits outside the try, so an unknown table or ID throws
            // KeyNotFoundException to the caller instead of returning null.
            string[] currentLevelInfo = csvFileDicts[className][ID];

            try
            {
                // Type.GetType with a bare name finds only a type with no namespace in the calling
                // assembly or mscorlib; throwOnError true sends a miss to the catch.
                Type rowType = Type.GetType(className, true);

                GameData gameData = (GameData) Activator.CreateInstance(rowType);

                var properties = rowType.GetProperties();

                // i walks the properties and j walks the cells; each property takes the next cell
                // after skipping any "NOTVAR" cells. For cells 1, NOTVAR, 2.5 with an int and a
                // float property, the int gets column 0 and the float gets column 2.
                for (int i = 0, j = 0; i < properties.Length; i++, j++)
                {
                    for (; j < currentLevelInfo.Length && currentLevelInfo[j] == "NOTVAR"; j++)
                    {
                    }

                    // Only string, int and float properties are set; a property of any other type
                    // keeps its default but still consumes a cell.
                    switch (properties[i].PropertyType.ToString())
                    {
                        case "System.String":
                        {
                            properties[i].SetValue(gameData, CSVReader.Instance.GetString(csvFileDicts[className], ID, j), null);
                            break;
                        }
                        case "System.Int32":
                        {
                            properties[i].SetValue(gameData, CSVReader.Instance.GetInt(csvFileDicts[className], ID, j), null);
                            break;
                        }
                        case "System.Single":
                        {
                            properties[i].SetValue(gameData, CSVReader.Instance.GetFloat(csvFileDicts[className], ID, j), null);
                            break;
                        }
                    }
                }


                return gameData;
            }
            catch (Exception e)
            {
                // Any failure while creating or filling the object is logged with the table and
                // ID, and null is returned.
                Debug.LogError("GetCurrentData " + className + " " + ID + ": " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Sets the background related mat.
        /// </summary>
        public void SetBgRelatedMat()
        {
            // Assigns by material name: a name containing "column" sets the column material,
            // otherwise one containing "ground" sets the debris material. Later matches overwrite
            // earlier ones, and with no match the previous material stays.
            Material[] tmpMats = ResourcesManager.Instance.GetBgRelatedMaterial(CurrentBgFiles);

            for (int i = 0; i < tmpMats.Length; i++)
            {
                if (tmpMats[i].name.Contains("column")) CurrentColumnMat = tmpMats[i];
                else if (tmpMats[i].name.Contains("ground")) CurrentDebrisMat = tmpMats[i];
            }
        }

        #endregion
    }
}
