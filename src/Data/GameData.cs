/*
 * Holds the app's shared locale, stage, file, answer and settings state in one MonoBehaviour that
 * survives scene loads. It loads this state from PlayerPrefs JSON at start and writes it back in
 * flush. Start first reads the stored locales, files, answers and school data. It then either
 * posts search requests or, when offline, fills displayLocaleList from the stored locales and
 * sends LOCALE_SCROLL_VIEW_DATA_READY. Most lookups start from currentLocaleId and currentStageId,
 * walking localLocaleList for stages and localFileList for files. moveLocaleDataFromRemoteToLocal
 * and isUpdateNeeded match allLocaleList entries against the stored copies by id, and in-memory
 * changes persist only when flush runs.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.IO;
using Helper;
using com.ootii.Messages;

namespace Data
{
    /// <summary>
    /// Fields are public and used directly by other components; the list fields are initialised
    /// inline so they start empty rather than null before initLocalData runs.
    /// </summary>
    public class GameData : MonoBehaviour
    {
        /// <summary>
        /// Flipped by setViewMode and persisted under the "viewMode" PlayerPrefs key; getViewMode
        /// supplies 1 when nothing is stored.
        /// </summary>
        public int viewMode;
        /// <summary>
        /// Loaded from the "FOV" key by getFOV, which turns a missing key or a stored 0 into 60.
        /// </summary>
        public int FOV;
        public string userName;



        /// <summary>
        /// Set once in initLocalData from Application.platform; every platform other than iPhone
        /// and Android maps to 0.
        /// </summary>
        public int deviceType; // 0: PC, 1: iOS, 2: Android

        public int onOfflineState = 1; // 1: on, 0: off

        /// <summary>
        /// Chooses the public or private branch in fetchAllLocaleList and checkLoadedMax; a value
        /// other than 1 or 0 matches neither branch.
        /// </summary>
        public int publicPrivateState = 1; // 1: public, 0: private

        /// <summary>
        /// Searched by getRemoteLocaleDataFromAllByLocaleId, so moveLocaleDataFromRemoteToLocal and
        /// isUpdateNeeded find nothing until this list holds the locale.
        /// </summary>
        public List<LocaleData> allLocaleList = new List<LocaleData>();

        /// <summary>
        /// Offline, initDisplayLocaleList makes it a copy of localLocaleList; checkLoadedMax
        /// compares its length with searchData.offset.
        /// </summary>
        public List<LocaleData> displayLocaleList = new List<LocaleData>(); // clared by current scroll list mode
        /// <summary>
        /// Shared paging and filter state posted by initDisplayLocaleList and
        /// fetchRemoteLocaleList; setSearchData resets it and checkLoadedMax may pull its offset
        /// back.
        /// </summary>
        public SearchData searchData = new SearchData();

        public List<LocaleData> goodLocaleList = new List<LocaleData>();

        /// <summary>
        /// Read only by getRemoteLocaleDataByLocaleId.
        /// </summary>
        public List<LocaleData> remoteLocaleList = new List<LocaleData>();

        /// <summary>
        /// Downloaded locales with their stage lists; every stage, movie and playback lookup below
        /// searches only this list, and flush persists it under "localLocaleList".
        /// </summary>
        public List<LocaleData> localLocaleList = new List<LocaleData>();
        public List<LocaleData> newLocaleList = new List<LocaleData>();


        /// <summary>
        /// One inner list of files per locale, identified by the locale_id of its first element;
        /// the loaders add only non-empty inner lists, which keeps the [0] lookups valid.
        /// </summary>
        public List<List<FileData>> localFileList = new List<List<FileData>>();


        /// <summary>
        /// Working answers for the current locale; saveAnswerListToAnswerDict stores this same list
        /// object into localAnswerList.
        /// </summary>
        public List<AnswerData> answerList = new List<AnswerData>();
        /// <summary>
        /// Grouped like localFileList: each inner list is non-empty and identified by its first
        /// entry's locale_id.
        /// </summary>
        public List<List<AnswerData>> localAnswerList = new List<List<AnswerData>>();



        /// <summary>
        /// Textures created by pathToSprite, grouped by playback id so clearTextureTrash can
        /// destroy them together.
        /// </summary>
        public Dictionary<long, List<Texture2D>> textureList = new Dictionary<long, List<Texture2D>>();


        /// <summary>
        /// Its id supplies the school_id filter for private searches; when it is null, that filter
        /// is sent as an empty string.
        /// </summary>
        public SchoolData schoolData;
        public SubmissionData submissionData;

        // for ScrollList
        public bool publicLoadedMax;
        public bool privateLoadedMax;
        /// <summary>
        /// Starts at 10, the same page size setSearchData gives searchData.count; checkLoadedMax
        /// replaces it with the display list's length.
        /// </summary>
        public int publicLoadedCount = 10;
        public int privateLoadedCount = 10;

        //track locale 
        public long currentLocaleId;
        public string localeEnterTime;
        /// <summary>
        /// Read by getStageDataOfCurrent and the current-stage helpers; it must name a stage of the
        /// locale in currentLocaleId, because stages are only searched within that locale.
        /// </summary>
        public long currentStageId;

        /// <summary>
        /// Stored and returned unchanged by setCurrentMenuPos and getCurrentMenuPos.
        /// </summary>
        public Vector3 currentMenuPos;
        void Awake()
        {
            // The surviving instance stays alive across scene loads, which is how the lists here
            // are shared between scenes.
            DontDestroyOnLoad(this);

            // if there are any other others, destory the new one.
            if (FindObjectsOfType(GetType()).Length > 1)
            {
                // FindObjectsOfType counts this instance too, so a count above one means another
                // instance already exists, and this whole GameObject is removed.
                Destroy(gameObject);
            }
        }

        // Use this for initialization
        void Start()
        {
           
            // Logs the root folder under which pathToSprite reads files and removeLocaleData and
            // clearAllData delete them.
            Debug.Log(Application.persistentDataPath);

            // Order matters: stored locales must be loaded before initDisplayLocaleList, whose
            // offline branch copies localLocaleList.
            initLocalData();
            initDisplayLocaleList();

            // a hack solution for public and private searching
            fetchAllLocaleList();
        }

        /// <summary>
        /// Reads four JSON strings through Config with the same keys flush writes, and parses each
        /// one only when it is present and non-empty. On a first run the lists stay empty and
        /// schoolData stays null. Parsed entries are appended to whatever the lists already hold.
        /// </summary>
        public void initLocalData()
        {
            string localLocaleListJsonStr = Config.getPlayerPrefs("localLocaleList");
            string localFileListJsonStr = Config.getPlayerPrefs("localFileList");
            string localAnswerListJsonStr = Config.getPlayerPrefs("localAnswerList");
            string localSchoolDataJsonStr = Config.getPlayerPrefs("localSchoolData");


            if (localLocaleListJsonStr != null && localLocaleListJsonStr != string.Empty)
            {
                JsonData localLocaleListJsonData = JsonMapper.ToObject(localLocaleListJsonStr);
                initLocalLocaleList(localLocaleListJsonData);
            }


            if (localFileListJsonStr != null && localFileListJsonStr != string.Empty)
            {
                JsonData localFileListJsonData = JsonMapper.ToObject(localFileListJsonStr);
                initLocalFileList(localFileListJsonData);
            }

            if (localAnswerListJsonStr != null && localAnswerListJsonStr != string.Empty)
            {
                JsonData localAnswerListJsonData = JsonMapper.ToObject(localAnswerListJsonStr);
                initLocalAnswerList(localAnswerListJsonData);
            }

            if (localSchoolDataJsonStr != null && localSchoolDataJsonStr != string.Empty)
            {
                JsonData localSchoolDataJsonData = JsonMapper.ToObject(localSchoolDataJsonStr);
                initLocalSchoolData(localSchoolDataJsonData);

            }

            // Each setting comes from PlayerPrefs through its getter, which supplies its own
            // default when the key is missing.
            viewMode = getViewMode();
            FOV = getFOV();
            userName = getUserName();
            deviceType = getDeviceType();

        }

        /// <summary>
        /// Online, the current searchData is posted to get_good_locale_list and displayLocaleList
        /// is not touched here. Offline, the display list becomes a new list holding the same
        /// LocaleData objects as localLocaleList, so adding or removing items in one list leaves
        /// the other's membership alone.
        /// </summary>
        public void initDisplayLocaleList()
        {

            if (InternetManager.isInternetConnected())
            {
                string searchJson = JsonMapper.ToJson(searchData);
                Debug.Log("INIT JSON: " +searchJson);
                APIController.POSTRequest("get_good_locale_list", searchJson);
            }
            else
            {
                displayLocaleList
                    = new List<LocaleData>(localLocaleList);
                MessageDispatcher.SendMessage("LOCALE_SCROLL_VIEW_DATA_READY", 1.0f);
            }

        }

        //hack solution
        public void fetchAllLocaleList()
        {
            // Does nothing offline. Public mode sends an unfiltered search and private mode one
            // filtered by school id, both built with getAll; the shared searchData is neither used
            // nor changed.
            if (InternetManager.isInternetConnected())
            {
                string allSearchJson = string.Empty;

                if (publicPrivateState == 1)
                {
                    allSearchJson = getPublicSearchJson(true);
                }
                else if (publicPrivateState == 0)
                {
                    allSearchJson = getPrivateSearchJson(true);
                }

                Debug.Log("ALL JSON: " + allSearchJson);
                // When publicPrivateState is neither 1 nor 0, allSearchJson is still the empty
                // string at this point.
                APIController.POSTRequestForAll("get_locale_list", allSearchJson);
            }
        }

        /// <summary>
        /// Restarts paging from the first entry while keeping the current filters and count;
        /// initDisplayLocaleList, by contrast, sends the offset as it stands.
        /// </summary>
        public void fetchRemoteLocaleList()
        {
            searchData.offset = 0;
            string searchJson = JsonMapper.ToJson(searchData);
            Debug.Log("TO REMOTE: " + searchJson);
            APIController.POSTRequest("get_locale_list", searchJson);

        }

        /// <summary>
        /// Copies the current locale's entry from allLocaleList into localLocaleList, appending it
        /// when the id is new and replacing the stored entry otherwise, then marks it as fully
        /// downloaded. Nothing happens when allLocaleList has no entry for currentLocaleId. The
        /// change stays in memory until flush runs.
        /// </summary>
        public void moveLocaleDataFromRemoteToLocal()
        {
            LocaleData downloadedLocaleData = getRemoteLocaleDataFromAllByLocaleId(currentLocaleId);

            if (downloadedLocaleData != null)
            {
                if (!isLocaleExistInLocal(downloadedLocaleData.id))
                {
                    localLocaleList.Add(downloadedLocaleData);
                }
                else
                {
                    // Replacing swaps in the remote object itself, so the stored stage list and
                    // every other field take the remote values.
                    updateLocalLocaleData (downloadedLocaleData);

                }
                setAllFilesDownloadedField(downloadedLocaleData.id, 1);
            }
           
        }


        /// <summary>
        /// Only the first entry with a matching id is replaced; with no match the list is
        /// unchanged.
        /// </summary>
        public void updateLocalLocaleData (LocaleData remoteLocaleData)
        {
            for (int i = 0; i < localLocaleList.Count; i++)
            {
                if (localLocaleList[i].id == remoteLocaleData.id)
                {
                    localLocaleList[i] = remoteLocaleData;
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the first stored locale with the given id and sets its is_all_files_downloaded
        /// flag; an id with no match leaves the list unchanged.
        /// </summary>
        public void setAllFilesDownloadedField(long downloadingLocaleId, int value)
        {
            for (int i = 0; i < localLocaleList.Count; i++)
            {
                if (localLocaleList[i].id == downloadingLocaleId)
                {
                    // is_all_files_downloaded
                    localLocaleList[i].is_all_files_downloaded = 1; // successfully
                    break;
                }
            }
        }

        /// <summary>
        /// Writes value into update_status of the first stored locale with that id; unknown ids are
        /// ignored.
        /// </summary>
        public void setUpdateStatusField(long downloadingLocaleId, int value)
        {
            for (int i = 0; i < localLocaleList.Count; i++)
            {
                if (localLocaleList[i].id == downloadingLocaleId)
                {
                    localLocaleList[i].update_status = value;
                    break;
                }
            }
        }

        /// <summary>
        /// Decides whether paging has reached the end for the current mode. Example in public mode:
        /// with offset 20 and 15 items loaded, 15 &lt;= 20, so publicLoadedMax becomes true and the
        /// offset drops back to 15. With 25 items, 25 &gt; 20 keeps the flag false and the offset
        /// unchanged.
        /// </summary>
        public void checkLoadedMax()
        {
            if (publicPrivateState == 1)
            {
                publicLoadedCount = displayLocaleList.Count;

                if (publicLoadedCount <= searchData.offset)
                {
                    publicLoadedMax = true;

                    // reset search Data offset to the last position
                    searchData.offset = publicLoadedCount;
                }
                else
                {
                    publicLoadedMax = false;
                }
            }
            else if (publicPrivateState == 0)
            {
                privateLoadedCount = displayLocaleList.Count;
                Debug.Log(privateLoadedCount);
                Debug.Log(searchData.offset);
                if (privateLoadedCount <= searchData.offset)
                {
                    privateLoadedMax = true;

                    searchData.offset = privateLoadedCount;
                }
                else
                {
                    privateLoadedMax = false;
                }
            }

        }

        /// <summary>
        /// Builds from a fresh SearchData rather than the shared searchData, so the JSON carries
        /// SearchData's defaults and no keyword; getAll only changes count to 99999999.
        /// </summary>
        public string getPublicSearchJson(bool getAll)
        {
            SearchData publicSearch = new SearchData();

            if (getAll)
            {
                publicSearch.count = 99999999;
            }

            string searchJson = JsonMapper.ToJson(publicSearch);

            return searchJson;
        }

        /// <summary>
        /// Same as the public version plus a school_id filter taken from schoolData, or an empty
        /// school_id when no school is stored.
        /// </summary>
        public string getPrivateSearchJson(bool getAll)
        {
            SearchData privateSearch = new SearchData();

            if (schoolData != null)
            {
                privateSearch.filter["school_id"] = schoolData.id.ToString();
            }
            else
            {
                privateSearch.filter["school_id"] = string.Empty;
            }

            if (getAll)
            {
                privateSearch.count = 99999999;
            }

            string searchJson = JsonMapper.ToJson(privateSearch);
            return searchJson;
        }
        
        // public/private mode change
        public void setSearchData(int publicPrivateState)
        {
            // The parameter hides the field of the same name, and the field itself is not changed
            // here. Both modes clear the keyword and ordering and restart at offset 0 with 10 per
            // page. They differ only in school_id, which public mode clears and private mode takes
            // from schoolData. Any other value leaves searchData as it was.
            if (publicPrivateState == 1)
            {
                searchData.filter["keyword"] = string.Empty;
                searchData.filter["school_id"] = string.Empty;
                searchData.order_by = null;
                searchData.offset = 0;
                searchData.count = 10;
            }
            else if (publicPrivateState == 0)
            {
                searchData.filter["keyword"] = string.Empty;
                if (schoolData != null)
                {
                    searchData.filter["school_id"] = schoolData.id.ToString();
                }
                else
                {
                    searchData.filter["school_id"] = string.Empty;
                }
                searchData.order_by = null;
                searchData.offset = 0;
                searchData.count = 10;
            }

        }

        // locale related
        public LocaleData getRemoteLocaleDataOfCurrent()
        {
            // Searches remoteLocaleList, not allLocaleList; getRemoteLocaleDataOfCurrentAll
            // searches the full list.
            return getRemoteLocaleDataByLocaleId(currentLocaleId);
        }

        /// <summary>
        /// Linear scan that returns the first match by id, or null when the id is absent.
        /// </summary>
        public LocaleData getRemoteLocaleDataByLocaleId(long localeId)
        {
            for (int i = 0; i < remoteLocaleList.Count; i++)
            {
                if (remoteLocaleList[i].id == localeId)
                {
                    return remoteLocaleList[i];
                }
            }
            return null;
        }

        // for updating only
        public LocaleData getRemoteLocaleDataOfCurrentAll()
        {
            return getRemoteLocaleDataFromAllByLocaleId(currentLocaleId);
        }
        // for updating
        public LocaleData getRemoteLocaleDataFromAllByLocaleId(long localeId)
        {
            // Linear scan of allLocaleList; null when the id is missing, which its callers treat
            // as nothing to download or compare.
            for (int i = 0; i < allLocaleList.Count; i++)
            {
                if (allLocaleList[i].id == localeId)
                {
                    return allLocaleList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Decides by position alone: true when the id sits at the final index of the current
        /// locale's stage list, or when that locale has no stored stages. An id not in the list
        /// gives false. Example: with three stages, an id at index 2 gives 2 + 1 &gt;= 3, so true.
        /// Stages without media still count here, unlike in isLastStageWithMedia.
        /// </summary>
        public bool isLastStage(long stageId)
        {
            List<StageData> stageList = getStageListOfCurrentLocale();

            if (stageList == null)
            {
                return true;
            }

            for (int i = 0; i < stageList .Count; i++)
            {
                if (stageList[i].id == stageId)
                {
                    if (i + 1 >= stageList.Count) // last one
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
            }
            return false;

        }

        /// <summary>
        /// True when no later stage in the current locale has media ready. This includes an id not
        /// in the list, because getNextStageIdWithMediaById then returns -1.
        /// </summary>
        public bool isLastStageWithMedia(long stageId)
        {
            if (getNextStageIdWithMediaById(stageId) == -1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ready means the stage is found in the current locale and has at least one movie entry;
        /// an unknown id, a null movie_list or an empty one gives false.
        /// </summary>
        public bool isMediaReady(long stageId) // to check if media is downloaded, not playable, not configured
        {
            StageData stageData = getStageDataByStageId(stageId);

            if (stageData != null && stageData.movie_list != null && stageData.movie_list.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first stage if it has media, otherwise the first later stage that does. It
        /// returns -1 when the current locale has no stages or none of them has media. The entry is
        /// chosen by list order; is_entry is not consulted.
        /// </summary>
        public long getEntryStageIdWithMedia()
        {
            long result = -1;

            List<StageData> stageList = getStageListOfCurrentLocale();

            if (stageList != null && stageList.Count > 0)
            {
                if (isMediaReady(stageList[0].id))
                {
                    result = stageList[0].id;
                }
                else
                {
                    result = getNextStageIdWithMediaById(stageList[0].id);
                }
            }



            return result;
        }

        /// <summary>
        /// Finds stageId in the current locale's list, then scans forward from the next index for
        /// the first stage with media. Example: with stages A, B and C where only C has movies,
        /// asking after A skips B and returns C's id. The result is -1 when the id is absent or
        /// nothing after it qualifies.
        /// </summary>
        public long getNextStageIdWithMediaById(long stageId)
        {
            long result = -1;

            List<StageData> stageList = getStageListOfCurrentLocale();

            if (stageList != null)
            {
                for (int i = 0; i < stageList.Count; i++)
                {
                    if (stageList[i].id == stageId)
                    {
                        for (int j = i + 1; j < stageList.Count; j++) // find media available stage list indext
                        {
                            if (isMediaReady(stageList[j].id))
                            {
                                result = stageList[j].id;
                                break;
                            }
                        }
                        break;
                    }
                }
            }

            return result;

        }

        public StageData getStageDataOfCurrent()
        {
            return getStageDataByStageId(currentStageId);
        }

        /// <summary>
        /// When no later stage has media, the lookup runs with -1 and returns null unless a stored
        /// stage has that id.
        /// </summary>
        public StageData getNextStageDataByStageId(long stageId)
        {
            return getStageDataByStageId(getNextStageIdWithMediaById(stageId));
        }

        /// <summary>
        /// Searches only the current locale's stages, so a stage stored under another locale gives
        /// null.
        /// </summary>
        public StageData getStageDataByStageId(long stageId)
        {


            List<StageData> stageList = getStageListOfCurrentLocale();

            if (stageList != null)
            {
                for (int i = 0; i < stageList.Count; i++)
                {
                    if (stageList[i].id == stageId)
                    {
                        return stageList[i];
                    }
                }
            }

            return null;
        }

        public List<StageData> getStageListOfCurrentLocale()
        {
            return getStageListByLocaleId(currentLocaleId);
        }

        /// <summary>
        /// Returns the stored list object itself, so a caller that modifies it modifies
        /// localLocaleList's data; null when the locale is not stored.
        /// </summary>
        public List<StageData> getStageListByLocaleId(long localeId)
        {

            for (int i = 0; i < localLocaleList .Count; i++)
            {
                if (localLocaleList[i].id == localeId)
                {
                    return localLocaleList[i].stage_list;
                }
            }

            return null;
        }

        /// <summary>
        /// Null when currentStageId is not a stage of the current locale.
        /// </summary>
        public List<MovieData> getMovieListOfCurrentStage()
        {
            StageData stageData = getStageDataOfCurrent();

            if (stageData != null)
            {
                return stageData.movie_list;
            }

            return null;


        }

        public List<PlaybackData> getPlaybackListOfCurrentStage()
        {
            StageData stageData = getStageDataOfCurrent();

            if (stageData != null)
            {
                return stageData.playback_list;
            }

            return null;
        }

        /// <summary>
        /// Turns a JSON array into StageData objects and parses each stage's nested movie_list and
        /// playback_list with the helpers below. A null array gives an empty list rather than null,
        /// and every field is converted through Convertor.
        /// </summary>
        public List<StageData> setStageList(JsonData stageListJsonData)
        {
            List<StageData> result = new List<StageData>();

            if (stageListJsonData != null)
            {
                for (int i = 0; i < stageListJsonData.Count; i++)
                {
                    JsonData stageJsonData = stageListJsonData[i];
                    StageData stageData = new StageData(Convertor.JSONData2Long(stageJsonData["id"]), Convertor.JSONData2Long(stageJsonData["locale_id"]));
                    stageData.stage_name = Convertor.JSONData2String(stageJsonData["stage_name"]);
                    stageData.user_id = Convertor.JSONData2Long(stageJsonData["user_id"]);
                    stageData.kind = Convertor.JSONData2Int(stageJsonData["kind"]);
                    stageData.tn_file_id = Convertor.JSONData2Long(stageJsonData["tn_file_id"]);
                    stageData.is_entry = Convertor.JSONData2Int(stageJsonData["is_entry"]);
                    stageData.is_hidden = Convertor.JSONData2Int(stageJsonData["is_hidden"]);
                    stageData.display_order = Convertor.JSONData2Int(stageJsonData["display_order"]);
                    stageData.duration = Convertor.JSONData2Double(stageJsonData["duration"]);
                    stageData.allow_enter_next_stage = Convertor.JSONData2Int(stageJsonData["allow_enter_next_stage"]);
                    stageData.movie_list = setMovieList(stageListJsonData[i]["movie_list"]);
                    stageData.playback_list = setPlaybackList(stageListJsonData[i]["playback_list"]);
                    result.Add(stageData);
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the same per-stage keys plus the file fields; a null array gives an empty list.
        /// </summary>
        public List<MovieData> setMovieList(JsonData movieListJsonData)
        {
            List<MovieData> result = new List<MovieData>();

            if (movieListJsonData != null)
            {
                for (int i = 0; i < movieListJsonData.Count; i++)
                {
                    JsonData movieJsonData = movieListJsonData[i];
                    MovieData movieData = new MovieData(Convertor.JSONData2Long(movieJsonData["id"]), Convertor.JSONData2Long(movieJsonData["locale_id"]));

                    movieData.stage_name = Convertor.JSONData2String(movieJsonData["stage_name"]);
                    movieData.user_id = Convertor.JSONData2Long(movieJsonData["user_id"]);
                    movieData.kind = Convertor.JSONData2Int(movieJsonData["kind"]);
                    movieData.tn_file_id = Convertor.JSONData2Long(movieJsonData["tn_file_id"]);
                    movieData.is_entry = Convertor.JSONData2Int(movieJsonData["is_entry"]);
                    movieData.is_hidden = Convertor.JSONData2Int(movieJsonData["is_hidden"]);
                    movieData.display_order = Convertor.JSONData2Int(movieJsonData["display_order"]);
                    movieData.duration = Convertor.JSONData2Double(movieJsonData["duration"]);
                    movieData.allow_enter_next_stage = Convertor.JSONData2Int(movieJsonData["allow_enter_next_stage"]);
                    movieData.file_id = Convertor.JSONData2Long(movieJsonData["file_id"]);
                    movieData.path = Convertor.JSONData2String(movieJsonData["path"]);
                    movieData.filename = Convertor.JSONData2String(movieJsonData["filename"]);
                    movieData.tn_path = Convertor.JSONData2String(movieJsonData["tn_path"]);
                    movieData.file_size = Convertor.JSONData2Int(movieJsonData["file_size"]);
                    result.Add(movieData);
                }

            }

            return result;
        }

        /// <summary>
        /// A null array gives an empty list; each entry's id, stage_id and kind go to the
        /// constructor, and the remaining fields are assigned afterwards.
        /// </summary>
        public List<PlaybackData> setPlaybackList(JsonData playbackListJsonData)
        {
            List<PlaybackData> result = new List<PlaybackData>();

            if (playbackListJsonData != null)
            {
                for (int i = 0; i < playbackListJsonData.Count; i++)
                {
                    JsonData playbackJsonData = playbackListJsonData[i];
                    PlaybackData playbackData = new PlaybackData(Convertor.JSONData2Long(playbackJsonData["id"]), Convertor.JSONData2Long(playbackJsonData["stage_id"]), Convertor.JSONData2Int(playbackJsonData["kind"]));
                    playbackData.trigger_mode = Convertor.JSONData2Int(playbackJsonData["trigger_mode"]);
                    playbackData.trigger_time = Convertor.JSONData2Float(playbackJsonData["trigger_time"]);
                    playbackData.trigger_after_stage = Convertor.JSONData2Int(playbackJsonData["trigger_after_stage"]);
                    playbackData.should_pause_video = Convertor.JSONData2Int(playbackJsonData["should_pause_video"]);
                    playbackData.next_playback_id = Convertor.JSONData2Long(playbackJsonData["next_playback_id"]);
                    playbackData.title = Convertor.JSONData2String(playbackJsonData["title"]);
                    playbackData.content = Convertor.JSONData2String(playbackJsonData["content"]);
                    playbackData.file_id = Convertor.JSONData2Long(playbackJsonData["file_id"]);
                    playbackData.img_path = Convertor.JSONData2String(playbackJsonData["img_path"]);
                    playbackData.payload = Convertor.JSONData2String(playbackJsonData["payload"]);
                    playbackData.pos_x = Convertor.JSONData2Float(playbackJsonData["pos_x"]);
                    playbackData.pos_y = Convertor.JSONData2Float(playbackJsonData["pos_y"]);
                    playbackData.countdown_limit = Convertor.JSONData2Float(playbackJsonData["countdown_limit"]);
                    playbackData.is_hidden = Convertor.JSONData2Int(playbackJsonData["is_hidden"]);
                    result.Add(playbackData);
                }

                
            }

            return result;

        }

        // local data related
        public bool isLocaleExistInLocal(long localeId)
        {

            // Returns true as soon as any stored locale has the id.
            for (int i = 0; i < localLocaleList.Count; i++)
            {
                if (localLocaleList[i].id == localeId)
                {
                    return true;
                }
            }

            return false;
        }

        public LocaleData getLocalLocaleDataOfCurrent()
        {
            return getLocalLocaleDataByLocaleId(currentLocaleId);

        }

        public LocaleData getLocalLocaleDataByLocaleId(long localeId)
        {
            for (int i = 0; i < localLocaleList.Count; i++)
            {
                if (localLocaleList[i].id == localeId)
                {
                    return localLocaleList[i];
                }
            }
            return null;
        }


        /// <summary>
        /// Rebuilds LocaleData objects from a JSON array in the shape flush writes from
        /// localLocaleList, and appends them. Each locale's stage_list is parsed through
        /// setStageList, so its stages, movies and playbacks are available without a connection.
        /// </summary>
        public void initLocalLocaleList(JsonData localLocaleListJsonData)
        {

           
            if (localLocaleListJsonData != null)
            {
                for (int i = 0; i < localLocaleListJsonData.Count; i++)
                {
                    JsonData localLocaleJsonData = localLocaleListJsonData[i];

                    LocaleData localeData = new LocaleData(Convertor.JSONData2Long(localLocaleJsonData["id"]), Convertor.JSONData2String(localLocaleJsonData["locale_name"]));
                    localeData.school_id = Convertor.JSONData2Long(localLocaleJsonData["school_id"]);
                    localeData.user_id = Convertor.JSONData2Long(localLocaleJsonData["user_id"]);
                    localeData.description = Convertor.JSONData2String(localLocaleJsonData["description"]);
                    localeData.kla = Convertor.JSONData2Int(localLocaleJsonData["kla"]);
                    localeData.subject = Convertor.JSONData2Int(localLocaleJsonData["subject"]);
                    localeData.color = Convertor.JSONData2Int(localLocaleJsonData["color"]);
                    localeData.lang = Convertor.JSONData2String(localLocaleJsonData["lang"]);
                    localeData.is_share = Convertor.JSONData2Int(localLocaleJsonData["is_share"]);
                    localeData.is_ready = Convertor.JSONData2Int(localLocaleJsonData["is_ready"]);
                    localeData.is_hidden = Convertor.JSONData2Int(localLocaleJsonData["is_hidden"]);
                    localeData.is_manual_play = Convertor.JSONData2Int(localLocaleJsonData["is_manual_play"]);
                    localeData.ul_lon = Convertor.JSONData2Double(localLocaleJsonData["ul_lon"]);
                    localeData.ul_lat = Convertor.JSONData2Double(localLocaleJsonData["ul_lat"]);
                    localeData.mid_lon = Convertor.JSONData2Double(localLocaleJsonData["mid_lon"]);
                    localeData.mid_lat = Convertor.JSONData2Double(localLocaleJsonData["mid_lat"]);
                    localeData.br_lon = Convertor.JSONData2Double(localLocaleJsonData["br_lon"]);
                    localeData.br_lat = Convertor.JSONData2Double(localLocaleJsonData["br_lat"]);
                    // Dates are kept as strings; isUpdateNeeded later parses date_update back with
                    // Convertor.String2DateTime.
                    localeData.date_created = Convertor.JSONData2DateTimeString(localLocaleJsonData["date_created"]);
                    localeData.date_update = Convertor.JSONData2DateTimeString(localLocaleJsonData["date_update"]);
                    localeData.download_count = Convertor.JSONData2Int(localLocaleJsonData["download_count"]);
                    localeData.rating = Convertor.JSONData2Int(localLocaleJsonData["rating"]);
                    localeData.is_recommended = Convertor.JSONData2Int(localLocaleJsonData["is_recommended"]);
                    localeData.tn_file_id = Convertor.JSONData2Long(localLocaleJsonData["tn_file_id"]);
                    localeData.intro_file_id = Convertor.JSONData2Long(localLocaleJsonData["intro_file_id"]);
                    localeData.school_name = Convertor.JSONData2String(localLocaleJsonData["school_name"]);
                    localeData.school_name_eng = Convertor.JSONData2String(localLocaleJsonData["school_name_eng"]);
                    localeData.user_display_name = Convertor.JSONData2String(localLocaleJsonData["user_display_name"]);
                    localeData.path = Convertor.JSONData2String(localLocaleJsonData["path"]);
                    localeData.file_display_name = Convertor.JSONData2String(localLocaleJsonData["file_display_name"]);
                    localeData.file_tn_path = Convertor.JSONData2String(localLocaleJsonData["file_tn_path"]);
                    localeData.file_size = Convertor.JSONData2Int(localLocaleJsonData["file_size"]);
                    localeData.is_all_files_downloaded = Convertor.JSONData2Int(localLocaleJsonData["is_all_files_downloaded"]);
                    localeData.update_status = Convertor.JSONData2Int(localLocaleJsonData["update_status"]);
                    localeData.stage_list = setStageList(localLocaleJsonData["stage_list"]);
                    localLocaleList.Add(localeData);

                }

            }
         
        }

        /// <summary>
        /// True only when the locale is both stored and present in allLocaleList, and the remote
        /// date_update is strictly later. Equal timestamps, or a locale missing from either list,
        /// give false.
        /// </summary>
        public bool isUpdateNeeded(long localeId)
        {
         
            LocaleData remoteLocaleData = getRemoteLocaleDataFromAllByLocaleId(localeId);
            LocaleData localLocaleData = getLocalLocaleDataByLocaleId(localeId);

            if (remoteLocaleData != null && localLocaleData != null && Convertor.String2DateTime(remoteLocaleData.date_update) > Convertor.String2DateTime(localLocaleData.date_update))
            {
               
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when every id in the remote array is among the current locale's stored files, so an
        /// empty array gives true and the first missing id returns false. Files are checked against
        /// currentLocaleId, not against the locale_id inside the remote entries.
        /// </summary>
        public bool compareFileList(JsonData remoteFileListJsonData)
        {
            for (int i = 0; i < remoteFileListJsonData.Count; i++)
            {
                if (!isFileExistInLocal(Convertor.JSONData2Long(remoteFileListJsonData[i]["id"])))
                {
                    return false;
                }
            }
            return true;

        }

        public bool isFileExistInLocal(long fileId)
        {
            List<FileData> currentFileList = getFileListOfCurrentLocale();
            // Putting the null check in the loop condition makes a locale with no stored files
            // return false instead of failing.
            for (int i = 0; currentFileList != null && i < currentFileList.Count; i++)
            {
                if (currentFileList[i].id == fileId)
                {
                    return true;
                }
            }
            return false;
        }

        // for file path usage
        public List<FileData> getFileListOfCurrentLocale()
        {
            return getFileListByLocaleId(currentLocaleId);
        }

        /// <summary>
        /// Groups are matched by their first file's locale_id; this relies on the loaders adding
        /// only non-empty groups.
        /// </summary>
        public List<FileData> getFileListByLocaleId(long localeId)
        {

            for (int i = 0; i < localFileList.Count; i++)
            {
                if (localFileList[i][0].locale_id == localeId)
                {
                    return localFileList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Null when the file is not in the current locale's group or that locale has no group.
        /// </summary>
        public FileData getFileDataByFileId(long fileId)
        {
            List<FileData> currentFileList = getFileListOfCurrentLocale();

            for (int i = 0; currentFileList != null && i < currentFileList.Count; i++)
            {
                if (currentFileList[i].id == fileId)
                {
                    return currentFileList[i];
                }
            }
            return null;
        }



        /// <summary>
        /// Parses a flat JSON array of one locale's files into a new group and appends it to
        /// localFileList. A null or empty array adds nothing, which keeps every group non-empty.
        /// </summary>
        public void setLocalFileList(JsonData fileListJsonData)
        {

            if (fileListJsonData == null)
            {
                return;
            }

            List<FileData> singleLocaleFileList = new List<FileData>();

            for (int i = 0; i < fileListJsonData.Count; i++)
            {
                JsonData fileJsonData = fileListJsonData[i];

                FileData fileData = new FileData(Convertor.JSONData2Long(fileJsonData["id"]), Convertor.JSONData2Long(fileJsonData["user_id"]), Convertor.JSONData2Long(fileJsonData["locale_id"]));
                fileData.path = Convertor.JSONData2String(fileJsonData["path"]);
                fileData.filename = Convertor.JSONData2String(fileJsonData["filename"]);
                fileData.extension = Convertor.JSONData2String(fileJsonData["extension"]);
                fileData.display_name = Convertor.JSONData2String(fileJsonData["display_name"]);
                fileData.tn_file_id = Convertor.JSONData2Long(fileJsonData["tn_file_id"]);
                fileData.tn_path = Convertor.JSONData2String(fileJsonData["tn_path"]);
                fileData.create_time = Convertor.JSONData2DateTimeString(fileJsonData["create_time"]);
                fileData.file_size = Convertor.JSONData2Int(fileJsonData["file_size"]);
                fileData.remark = Convertor.JSONData2String(fileJsonData["remark"]);

                singleLocaleFileList.Add(fileData);


            }

            if (singleLocaleFileList.Count > 0)
            {
                localFileList.Add(singleLocaleFileList);
            }



        }

        /// <summary>
        /// Expects an array of arrays, one inner array per locale, as flush writes localFileList;
        /// empty inner arrays are dropped.
        /// </summary>
        public void initLocalFileList(JsonData fileListJsonData)
        {

            if (fileListJsonData != null)
            {


                for (int i = 0; i < fileListJsonData.Count; i++)
                {
                    JsonData singleLocaleFileListJsonData = fileListJsonData[i];

                    List<FileData> singleLocaleFileList = new List<FileData>();

                    for (int j = 0; j < singleLocaleFileListJsonData.Count; j++)
                    {
                        JsonData fileJsonData = singleLocaleFileListJsonData[j];

                        FileData fileData = new FileData(Convertor.JSONData2Long(fileJsonData["id"]), Convertor.JSONData2Long(fileJsonData["user_id"]), Convertor.JSONData2Long(fileJsonData["locale_id"]));
                        fileData.path = Convertor.JSONData2String(fileJsonData["path"]);
                        fileData.filename = Convertor.JSONData2String(fileJsonData["filename"]);
                        fileData.extension = Convertor.JSONData2String(fileJsonData["extension"]);
                        fileData.display_name = Convertor.JSONData2String(fileJsonData["display_name"]);
                        fileData.tn_file_id = Convertor.JSONData2Long(fileJsonData["tn_file_id"]);
                        fileData.tn_path = Convertor.JSONData2String(fileJsonData["tn_path"]);
                        fileData.create_time = Convertor.JSONData2DateTimeString(fileJsonData["create_time"]);
                        fileData.file_size = Convertor.JSONData2Int(fileJsonData["file_size"]);
                        fileData.remark = Convertor.JSONData2String(fileJsonData["remark"]);

                        singleLocaleFileList.Add(fileData);


                    }

                    if (singleLocaleFileList.Count > 0)
                    {
                        localFileList.Add(singleLocaleFileList);
                    }

                }

            }
        }

        /// <summary>
        /// Looks up the thumbnail's file id among the current locale's files and returns that
        /// file's filename, not its path. An empty string means no match or no stored files.
        /// </summary>
        public string getThumbnailPath(long tnId)
        {

            List<FileData> currentFileList = getFileListOfCurrentLocale();

            if (currentFileList != null)
            {
                for (int i = 0; i < currentFileList.Count; i++)
                {
                    if (tnId == currentFileList[i].id)
                    {
                        return currentFileList[i].filename;
                    }
                }
            }

            return string.Empty;

        }

        /// <summary>
        /// Loads path from persistentDataPath/localeFiles/&lt;currentLocaleId&gt;/ and wraps it in
        /// a sprite pivoted at its centre. Each successful load creates a new Texture2D, registered
        /// under playbackId so clearTextureTrash can destroy it later. A missing file returns
        /// defaultSprite and creates nothing.
        /// </summary>
        public Sprite pathToSprite (string path, Sprite defaultSprite, long playbackId)
        {
            Texture2D loadTexture = null;
            byte[] bytes = null;

            // find thumbnail that exist in local storage
            if (File.Exists(Application.persistentDataPath + "/localeFiles/" + currentLocaleId + "/" + path))
            {
                bytes = File.ReadAllBytes(Application.persistentDataPath + "/localeFiles/" + currentLocaleId + "/" + path);

                // LoadImage resizes the texture to the image's own size, so the 1024 by 1024
                // starting size does not limit the sprite; the Rect below uses the loaded width
                // and height.
                loadTexture = new Texture2D(1024, 1024);
                loadTexture.LoadImage(bytes);
                dumpTextureToList(playbackId, loadTexture);
            }


            if (loadTexture != null)
            {               
                return Sprite.Create(loadTexture, new Rect(0, 0, loadTexture.width, loadTexture.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                return defaultSprite;
            }


        }

        // dump texture into list first and clear trash texture when the playback is destoried
        public void dumpTextureToList (long playbackId, Texture2D trash)
        {
            // Creates the playback's list on first use, so repeated loads for one playback
            // accumulate in the same list.
            if (!textureList.ContainsKey(playbackId))
            {
                textureList.Add(playbackId, new List<Texture2D>());
            }
            textureList[playbackId].Add(trash);
            
        }

        /// <summary>
        /// Destroys every texture kept for the playback and drops its key; an unknown id does
        /// nothing.
        /// </summary>
        public void clearTextureTrash(long playbackId)
        {
            if (textureList.ContainsKey(playbackId))
            {
                List<Texture2D> texture2dList = textureList[playbackId];
                foreach (Texture2D texture in texture2dList)
                {
                    Destroy(texture);
                }
                textureList.Remove(playbackId);
            }
        }

        /// <summary>
        /// Only id and name are read; a null argument leaves schoolData as it was.
        /// </summary>
        public void initLocalSchoolData(JsonData localSchoolJsonData)
        {
            if (localSchoolJsonData != null)
            {
                SchoolData localSchoolData = new SchoolData(Convertor.JSONData2Long(localSchoolJsonData["id"]));
                localSchoolData.name = Convertor.JSONData2String(localSchoolJsonData["name"]);
                schoolData = localSchoolData;
            }
        }

      
        // data transform
        public void initLocalAnswerList(JsonData answerListJsonData)
        {
            // Expects one inner array per locale, as flush writes localAnswerList; empty inner
            // arrays are skipped so that every group keeps a first entry to match on.
            if (answerListJsonData != null)
            {
                for (int i = 0; i < answerListJsonData.Count; i++)
                {
                    JsonData singleLocalAnswerListJsonData = answerListJsonData[i];

                    List<AnswerData> singleLocalAnswerList = new List<AnswerData>();

                    for (int j = 0; j < singleLocalAnswerListJsonData.Count; j++)
                    {
                        JsonData answerJsonData = singleLocalAnswerListJsonData[j];

                        // The constructor takes submission_id; locale_id, set next, is the field
                        // groups are matched by.
                        AnswerData answerData = new AnswerData(Convertor.JSONData2Long(answerJsonData["submission_id"]));
                        answerData.locale_id = Convertor.JSONData2Long(answerJsonData["locale_id"]);
                        answerData.stage_id = Convertor.JSONData2Long(answerJsonData["stage_id"]);
                        answerData.playback_id = Convertor.JSONData2Long(answerJsonData["playback_id"]);

                        answerData.answer = Convertor.JSONData2String(answerJsonData["answer"]);


                        answerData.locale_enter_time = Convertor.JSONData2DateTimeString(answerJsonData["locale_enter_time"]);
                        answerData.update_time = Convertor.JSONData2DateTimeString(answerJsonData["update_time"]);
                        answerData.file_path = Convertor.JSONData2String(answerJsonData["file_path"]);
                        answerData.file_id = Convertor.JSONData2Long(answerJsonData["file_id"]);
                        singleLocalAnswerList.Add(answerData);
                    }

                    if (singleLocalAnswerList.Count > 0)
                    {
                        localAnswerList.Add(singleLocalAnswerList);
                    }

                }

            }

        }

        /// <summary>
        /// Stores answerList as the group for currentLocaleId, replacing an existing group in place
        /// or appending a new one; an empty answerList stores nothing. The list object itself is
        /// stored, so later edits to answerList also change the stored group unless answerList is
        /// reassigned.
        /// </summary>
        public void saveAnswerListToAnswerDict()
        {
            if (answerList.Count > 0)
            {
                List<AnswerData> updateList = getAnswerListByLocaleId(currentLocaleId);
                if (updateList != null)
                {
                    // IndexOf finds the group by reference, which works because
                    // getAnswerListByLocaleId returns the stored object itself.
                    localAnswerList[localAnswerList.IndexOf(updateList)] = answerList;
                }
                else
                {
                    localAnswerList.Add(answerList);
                }
            }
        }

        public bool isAnswerListExistInLocal(long localeId)
        {

            for (int i = 0; i < localAnswerList.Count; i++)
            {
                // Matches on each group's first entry, like getAnswerListByLocaleId.
                if (localAnswerList[i][0].locale_id == localeId)
                {
                    return true;
                }
            }

            return false;
        }

        public List<AnswerData> getAnswerListByLocaleId(long localeId)
        {
            for (int i = 0; i < localAnswerList.Count; i++)
            {
                if (localAnswerList[i][0].locale_id == localeId)
                {
                    return localAnswerList[i];
                }
            }
            return null;
        }

        public void setCurrentMenuPos(Vector3 pos)
        {
            currentMenuPos = pos;
        }

        public Vector3 getCurrentMenuPos ()
        {
            return currentMenuPos;
        }

        /// <summary>
        /// Stores the opposite of the mode passed in: 0 stores 1 and 1 stores 0. Any other value
        /// leaves viewMode unchanged but still writes it to PlayerPrefs.
        /// </summary>
        public void setViewMode(int viewMode)
        {
            if (viewMode == 0)
            {
                this.viewMode = 1;
            }
            else if (viewMode == 1)
            {
                this.viewMode = 0;
            }
            PlayerPrefs.SetInt("viewMode", this.viewMode);

        }

        /// <summary>
        /// Defaults to 1 when the key has never been written.
        /// </summary>
        public int getViewMode()
        {
            if (!PlayerPrefs.HasKey("viewMode"))
            {
                return 1;
            }
            else
            {
                return PlayerPrefs.GetInt("viewMode");
            }

        }

        /// <summary>
        /// Writes any value straight through, including 0; getFOV later reads a stored 0 as 60.
        /// </summary>
        public void setFOV(int FOV)
        {
            this.FOV = FOV;
            PlayerPrefs.SetInt("FOV", FOV);

        }

        public int getFOV()
        {
            if (!PlayerPrefs.HasKey("FOV") || PlayerPrefs.GetInt("FOV") == 0)
            {
                return 60;
            }
            else
            {
                return PlayerPrefs.GetInt("FOV");
            }
        }

        public void setUserName(string userName)
        {
            this.userName = userName;
            PlayerPrefs.SetString("userName", userName);
        }

        public string getUserName()
        {
            // A missing key and a stored empty string both give an empty string.
            if (!PlayerPrefs.HasKey("userName") || PlayerPrefs.GetString("userName") == string.Empty)
            {
                return string.Empty;
            }
            else
            {
                return PlayerPrefs.GetString("userName");
            }
        }


        public int getDeviceType()
        {
            // Only Application.platform decides, so the editor and desktop players fall into 0.
            int result = 0; // 0: PC, 1: iOS, 2: Android

             if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                result = 1;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                result = 2;
            }
            return result;

        }


        //store data to local
        public void removeLocalLocaleListItem(long localeId)
        {
            for (int i = 0; i < localLocaleList.Count; i++)
            {
                if (localLocaleList[i].id == localeId)
                {
                    localLocaleList.Remove(localLocaleList[i]);
                }
            }
        }

        public void removeLocalFileListItem(long localeId)
        {
            for (int i = 0; i < localFileList.Count; i++)
            {
                if (localFileList[i][0].locale_id == localeId)
                {
                    localFileList.Remove(localFileList[i]);
                    // Stepping back after a removal keeps the next group, now shifted into this
                    // index, from being skipped.
                    i--;
                }
            }
        }

        public void removeLocalAnswerListItem(long localeId)
        {
            for (int i = 0; i < localAnswerList.Count; i++)
            {
                if (localAnswerList[i][0].locale_id == localeId)
                {
                    localAnswerList.Remove(localAnswerList[i]);
                }
            }
        }

        /// <summary>
        /// Drops the locale from the stored locale, file and answer collections and recursively
        /// deletes its folder under localeFiles. It then flushes, so PlayerPrefs matches memory.
        /// </summary>
        public void removeLocaleData(long localeId)
        {
            removeLocalLocaleListItem(localeId);
            removeLocalFileListItem(localeId);
            removeLocalAnswerListItem(localeId);

            // Uses the same localeFiles/<id> layout that pathToSprite reads from.
            if (Directory.Exists(Application.persistentDataPath + "/localeFiles/" + localeId))
                Directory.Delete(Application.persistentDataPath + "/localeFiles/" + localeId, true);



            flush();
        }


        /// <summary>
        /// Empties the stored locales, files and answers and deletes the localeFiles and
        /// recordingFiles folders with their contents. It then forgets the school and its prefs
        /// key, asks each view tagged LocaleItemView to refresh, and flushes.
        /// </summary>
        public void clearAllData()
        {
            localLocaleList.Clear();
            localFileList.Clear();
            localAnswerList.Clear();

            if (Directory.Exists(Application.persistentDataPath + "/localeFiles"))
                Directory.Delete(Application.persistentDataPath + "/localeFiles", true);

            if (Directory.Exists(Application.persistentDataPath + "/recordingFiles"))
                Directory.Delete(Application.persistentDataPath + "/recordingFiles", true);

            schoolData = null;

            Config.removePlayerPrefs("localSchoolData");
            GameObject[] localeItemViews = GameObject.FindGameObjectsWithTag("LocaleItemView");

            for (int i = 0; i < localeItemViews.Length; i++)
            {
                // GetComponent is used without a null check, so every object with this tag needs a
                // LocaleItemView component.
                localeItemViews[i].GetComponent<LocaleItemView>().refreshDisplay();
            }
            flush();


        }

        /// <summary>
        /// Unlike clearAllData this does not flush, so the answers saved in PlayerPrefs remain
        /// until flush runs.
        /// </summary>
        public void clearAllAnswers()
        {
            localAnswerList.Clear();

            GameObject[] localeItemViews = GameObject.FindGameObjectsWithTag("LocaleItemView");

            for (int i = 0; i < localeItemViews.Length; i++)
            {
                localeItemViews[i].GetComponent<LocaleItemView>().refreshDisplay();
            }
        }

        /// <summary>
        /// Serialises the four persisted members under the same keys initLocalData reads, so a
        /// renamed key has to change in both places; each member is passed by ref to
        /// Config.setPlayerPrefsInJsonStr.
        /// </summary>
        public void flush()
        {

            Config.setPlayerPrefsInJsonStr<List<LocaleData>>(ref localLocaleList, "localLocaleList");
            Config.setPlayerPrefsInJsonStr<List<List<FileData>>>(ref localFileList, "localFileList");
            Config.setPlayerPrefsInJsonStr<List<List<AnswerData>>>(ref localAnswerList, "localAnswerList");
            Config.setPlayerPrefsInJsonStr<SchoolData>(ref schoolData, "localSchoolData");
        }

    }

}
