/*
 * Keeps local config tables in step with the server, then loads them into GlobalData while driving
 * a loading bar. Init parses the locally stored version list and the server's list, and
 * CompareVersion queues every bag whose local copy is missing or has another version. DownLoadRes
 * and LoadDown then fetch those bags one at a time, encrypt them and save them under the config
 * directory. LoadingRes reads every table in a fixed order, after which Init stores the server
 * list as the new local version file, shows server selection and starts an SDK login. The static
 * tables and IsInit are shared by all instances.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Sfs2X.Entities.Data;
using UnityEngine;

public class ResUpdate : BaseMono
{
    /// <summary>
    /// Bag entries keyed by bag name: LocalResVersion comes from the saved version file and
    /// ServerResVersion from the list passed into Init.
    /// </summary>
    public static Hashtable LocalResVersion;
    public static Hashtable ServerResVersion;
    public static Hashtable AssetResList;
    /// <summary>
    /// Bag names still to fetch, taken from the front by DownLoadRes.
    /// </summary>
    private List<string> NeedDownFiles;
    private bool NeedUpdateLocalVersionFile;
    public Loading mLoading;
    public GameObject mSelectServer;
    public static string VERSION_FILE = "prisalio_bags";
    public static string assetBundleBaseUrl = string.Empty;
    public static bool IsInit = false;
    /// <summary>
    /// value is the bar increment for one step and mValue the total reached so far; while a
    /// download runs, the bar shows mValue plus value times that request's progress.
    /// </summary>
    private float value;
    private float mValue;
    private bool Isbool;
    private bool IsDown;
    /// <summary>
    /// Non-null only while LoadDown waits on a request, which is when Update draws partial
    /// progress.
    /// </summary>
    private WWW mW;
    /// <summary>
    /// Consecutive failed attempts for the current file; reset to 0 after each successful download.
    /// </summary>
    private int retrycount;
    private static byte[] Keys = new byte[] {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08};
    private static string key = "CHANGEME";

    public IEnumerator Init(string assetslist, string baglist, string url)
    {
        // IsInit is static, so after one full run later calls do nothing and the loaded tables are
        // kept.
        if (!IsInit)
        {
            value = 0;
            mValue = 0;
            mLoading.gameObject.SetActive(true);
            mLoading.Init();
            LocalResVersion = new Hashtable();
            ServerResVersion = new Hashtable();
            AssetResList = new Hashtable();

            NeedDownFiles = new List<string>();
            // Load returns an empty string when the file cannot be opened, as on a first launch,
            // leaving LocalResVersion empty so every server bag is queued.
            string content = Load(VERSION_FILE);
            if (content != string.Empty)
            {
                ParseVersionFile(content, LocalResVersion);
            }
            assetBundleBaseUrl = url;
            ParseVersionFile(baglist, ServerResVersion);
            CompareVersion();
            if (NeedDownFiles.Count == 0)
            {
                mValue = 0;
                // With nothing to download, the whole bar is split across the table-loading steps
                // by the number of local bags; 25 local bags give 0.04 per step.
                value = 1.0f / (LocalResVersion.Count * 1.0f);
            }
            else
            {
                mValue = 0;
                // Downloads take 90% of the bar in equal shares, so 3 files add 0.3 each;
                // afterwards value is recomputed so the table-loading steps share the last 10%.
                value = 0.9f / (NeedDownFiles.Count * 1.0f);
                Debug.Log(value);
                yield return StartCoroutine(DownLoadRes());
                value =(float) 0.1/ (LocalResVersion.Count * 1.0f);
            }
            Debug.Log("value:" + value);
            yield return StartCoroutine(LoadingRes());

            // The server list text is stored as received, not passed through EncryptDES; on a
            // later run Load hands it to DecryptDES, whose catch returns the input unchanged when
            // decoding or decryption fails.
            if (NeedUpdateLocalVersionFile)
            {
                Save(VERSION_FILE, baglist);
            }
            IsInit = true;
            mSelectServer.gameObject.SetActive(true);
            mLoading.gameObject.gameObject.SetActive(false);
            mLoading.mLable.text = Localization.Get("Tip_box_down_2");

            // A channel-specific SDK found by InitSdk takes priority; otherwise the XMGameProxy
            // login runs only when SystemConfig.IsSdk is set, with the channel id converted to a
            // string.
            if (ChannelIDPool.Instance.GetCurInfo() != null)
            {
                InitSdk.Instance.DoThirsdSDKLogin();
            }
            else if (SystemConfig.IsSdk)
            {
                XMGameProxy.Instance.Login(SystemConfig.ChannelID + string.Empty);
            }
        }
    }

    private void Update()
    {
        if (mW != null)
        {
            mLoading.UpdateSprite(mValue + value * mW.progress);
        }
    }

    private void AddValue()
    {
        mValue += value;
        mLoading.UpdateSprite(mValue);
    }

    /// <summary>
    /// Each table is loaded to completion before the next starts, and AddValue advances the bar
    /// after it; any third argument is passed to Helper.LoadCsvYield as given.
    /// </summary>
    protected IEnumerator LoadingRes()
    {
        yield return StartCoroutine(Helper.LoadCsvYield<WxSkill>("prisalio_wx_skill", GlobalData.WxSkilList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<SetSkil>("prisalio_set_skill", GlobalData.SetSkilList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Building>("prisalio_building", GlobalData.BuildingList, 2));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<CottageSkill>("prisalio_cottage_skill", GlobalData.CottageSkillList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Item>("prisalio_item", GlobalData.ItemList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Level>("prisalio_level", GlobalData.LevelList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Hire>("prisalio_hire", GlobalData.HireList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<CsvData>("prisalio_hero", GlobalData.csvTable));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Pvp>("prisalio_pvp", GlobalData.PvpList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<StarLevel>("prisalio_starlevel", GlobalData.starLevelList, 4));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Equipment>("prisalio_equipment", GlobalData.equipmentList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<EquipStarLevel>("prisalio_equipstarlevel", GlobalData.equipStarLevelList, 5));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Notice>("prisalio_notice", GlobalData.noticeList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Mission>("prisalio_mission", GlobalData.missionList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<PvePlot>("prisalio_pve_principal", GlobalData.PvePlotTable));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Pve>("prisalio_pve", GlobalData.PveTable));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<PvpReward>("prisalio_pvp_reward", GlobalData.pvpRewardList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<VipLevel>("prisalio_vip_level", GlobalData.viplevelList, 6));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Pay>("prisalio_pay", GlobalData.PaylList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Gift>("prisalio_gift", GlobalData.giftList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<SlotMachine>("prisalio_slotmachine", GlobalData.slotMachineList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Birth>("prisalio_birth", GlobalData.BirthList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<FactionLevel>("prisalio_faction_level", GlobalData.factionLevelList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<FactionConfig>("prisalio_faction_config", GlobalData.factionConfigList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<TimingGift>("prisalio_gift_timing", GlobalData.timinggiftList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Totem>("prisalio_totem", GlobalData.totemList, 2));
        yield return StartCoroutine(Helper.LoadCsvYield<Pve>("prisalio_ycls_pve", GlobalData.yclsList, 8));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<YclsPrivilege>("prisalio_ycls_privilege", GlobalData.privilegeList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Envoy>("prisalio_envoy", GlobalData.EnvoyList, 10));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<GameConfig>("prisalio_data_config", GlobalData.gameConfigList, 9));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<WorshipReward>("prisalio_event_worship_reward", GlobalData.WorshipRewardList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Shield_Key.Shield>("prisalio_shield_str", Shield_Key.hash, 11));
        // Shield_Key.Init runs only after its table has filled Shield_Key.hash.
        Shield_Key.Init();
        Debug.Log("Shield_Key.Instance" + Shield_Key.hash.Count);

        AddValue();
        // mValue is pinned to 1 and the bar held at 0.99 while the localization table, the last
        // load, completes.
        mValue = 1;
        mLoading.UpdateSprite(0.99f);
        yield return StartCoroutine(Helper.LoadCsvYield("prisalio_localization", GlobalData.localizationDict));
    }

    /// <summary>
    /// Takes the head of the queue and hands it to LoadDown, which calls back here on success, so
    /// files are fetched strictly one after another and an empty queue ends the chain.
    /// </summary>
    private IEnumerator DownLoadRes()
    {
        if (NeedDownFiles.Count != 0)
        {
            string file = NeedDownFiles[0];
            NeedDownFiles.RemoveAt(0);
            yield return StartCoroutine(LoadDown(file));
        }
    }

    private IEnumerator LoadDown(string file)
    {
        Debug.Log(file);
        Loading.mbagName = string.Format(Localization.Get("Tip_box_down_1"), file.Replace("prisalio_", string.Empty));
        string url = GetServer_Res_Url(file);
        Debug.Log(url);
        WWW w = new WWW(url);
        mW = w;
        yield return w;
        mW = null;
        // The first two failures retry at once, raising retrycount to 1 and then 2; the third
        // shows a tip box and waits. Because retrycount is reset only on success, every later
        // failure of this file prompts again.
        if (w.error != null)
        {
            if (retrycount >= 2)
            {
                IsDown = true;
                SmallUI.Instance.PopUpTipBox("Tip_box_title_7", "Tip_box_down_3", null, OnOverTime,
                    OnOverTime, 1, OnOverTime);
            }
            else
            {
                IsDown = false;
                retrycount++;
                Debug.Log("retrycount:" + retrycount);
                Debug.Log("DownLoad");
            }
            // The tip box is given OnOverTime for its callbacks, which clears IsDown, so the retry
            // starts once the player answers; the loop checks every half second.
            while (IsDown)
            {
                yield return new WaitForSeconds(0.5f);
            }
            yield return StartCoroutine(LoadDown(file));
        }
        else
        {
            retrycount = 0;
            string content = w.text;
            // One trailing newline is removed before encryption, matching how LoadTest rejoins
            // lines without a final newline; the saved file holds Base64 text that LoadTest passes
            // to DecryptDES.
            if (content.Length > 0 && content[content.Length - 1] == '\n')
            {
                content = content.Substring(0, content.Length - 1);
                Debug.Log("You");
            }
            string content2 = EncryptDES(content, key);
            Save(file, content2);
            mValue += value;
            mLoading.UpdateSprite(mValue);
            yield return StartCoroutine(DownLoadRes());
        }
        w.Dispose();
    }

    /// <summary>
    /// Takes the first 8 characters of encryptKey as the UTF-8 DES key and the Keys bytes as IV,
    /// and returns Base64 of the ciphertext; a key shorter than 8 characters or any other exception
    /// returns the input unencrypted.
    /// </summary>
    public static string EncryptDES(string encryptString, string encryptKey)
    {
        try
        {
            byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            byte[] rgbIV = Keys;
            byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
            DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV),
                CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            return System.Convert.ToBase64String(mStream.ToArray());
        }
        catch
        {
            return encryptString;
        }
    }

    /// <summary>
    /// Base64-decodes, then decrypts with decryptKey's UTF-8 bytes and Keys as IV; if any step
    /// throws, the input is returned unchanged.
    /// </summary>
    public static string DecryptDES(string decryptString, string decryptKey)
    {
        try
        {
            byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey);
            byte[] rgbIV = Keys;
            byte[] inputByteArray = System.Convert.FromBase64String(decryptString);
            DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV),
                CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            return Encoding.UTF8.GetString(mStream.ToArray());
        }
        catch
        {
            return decryptString;
        }
    }
    private void OnOverTime(ISFSObject dt)
    {
        IsDown = false;
    }

    private void OnOverTimeEnd(ISFSObject dt)
    {
        Debug.Log("OnOverTimeEnd");
        Application.Quit();
    }

    /// <summary>
    /// For each server bag, names whose local path would leave the Config folder are skipped. A bag
    /// is queued when it is absent from the local list, its file is gone or its version differs,
    /// and any queued bag marks the version file for rewriting.
    /// </summary>
    private void CompareVersion()
    {
        foreach (DictionaryEntry de in ServerResVersion)
        {
            string bagName = (string) de.Key;
            Bag b = (Bag) de.Value;
            // A bag name of "../x" resolves to a file beside Config rather than inside it and is
            // skipped.
            if (!IsInConfigDir(GetLocal_Res_Url(bagName)))
            {
                Debug.LogWarning("Skipping bag with invalid name: " + bagName);
                continue;
            }
            bool isExist = File.Exists(GetLocal_Res_Url(bagName));
            if (!LocalResVersion.ContainsKey(bagName) || !isExist)
            {
                NeedDownFiles.Add(bagName);
            }
            else
            {
                Bag b1 = (Bag) LocalResVersion[bagName];
                if (b1.version != b.version)
                {
                    NeedDownFiles.Add(bagName);
                }
            }
        }
        NeedUpdateLocalVersionFile = NeedDownFiles.Count > 0;
    }


    public static void ParseVersionFile(string content, Hashtable dict)
    {
        LoadCsv<Bag>(content, dict);
    }

    /// <summary>
    /// Strips one trailing newline, and empty content adds nothing. The first line is the
    /// comma-separated header, and each later line becomes a Hashtable of header to field. That
    /// table goes to T.HashtableToBean and is stored under its "bag_name" value, so a repeated name
    /// overwrites the earlier entry.
    /// </summary>
    public static void LoadCsv<T>(string content, Hashtable myHashtable, int keyType = 1) where T : BaseEntity, new()
    {
        if (content.Length > 0 && content[content.Length - 1] == '\n')
        {
            content = content.Substring(0, content.Length - 1);
            Debug.Log("You");
        }
        Debug.Log(content);
        if (content == string.Empty)
        {
            return;
        }
        string[] lines = content.Split("\n" [0]);


        string[] head = lines[0].Trim().Split("," [0]);
        for (int i = 1; i < lines.Length; i++)
        {
            string[] values = lines[i].Trim().Split("," [0]);
            if (values.Length > 0)
            {

                Hashtable hs = new Hashtable();
                for (var j = 0; j < values.Length; j++)
                {
                    // A line with more fields than the header throws IndexOutOfRangeException;
                    // fewer fields leave those columns out, and a table with no bag_name column
                    // makes the lookup below null, so ToString throws.
                    hs[head[j]] = values[j];
                }
                string name = hs["bag_name"].ToString();

                T t = new T();
                t.HashtableToBean(hs);

                myHashtable[name] = t;
            }
        }
    }

    /// <summary>
    /// VERSION_FILE maps to "&lt;cfg dir&gt;/Config/prisalio_bags.txt".
    /// </summary>
    public static string GetLocal_Res_Url(string fileName)
    {
        return IniFile.GetCfgDirPath() + "/Config/" + fileName + ".txt";
    }

    /// <summary>
    /// Both paths are normalized with Path.GetFullPath before the ordinal prefix test, so ".."
    /// segments are resolved first; any exception counts as outside.
    /// </summary>
    private static bool IsInConfigDir(string filePath)
    {
        try
        {
            string baseDir = Path.GetFullPath(IniFile.GetCfgDirPath() + "/Config/");
            string fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(baseDir, System.StringComparison.Ordinal);
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// assetBundleBaseUrl is joined without a separator, so it must end with '/' for the result to
    /// be a valid URL.
    /// </summary>
    public static string GetServer_Res_Url(string fileName)
    {
        return assetBundleBaseUrl + "Config/" + fileName + ".txt";
    }

    /// <summary>
    /// A failure to open the file returns an empty string instead of throwing. Lines are rejoined
    /// with "\n" and no final newline, so CRLF endings become LF before DecryptDES.
    /// </summary>
    public static string LoadTest(string fileName)
    {
        StreamReader sr = null;
        try
        {
            sr = File.OpenText(GetLocal_Res_Url(fileName));
        }
        catch (System.Exception)
        {
            return string.Empty;
        }
        string data;
        List<string> ss = new List<string>();
        while ((data = sr.ReadLine()) != null)
        {
            ss.Add(data);
        }
        sr.Close();
        sr.Dispose();
        string sss = string.Empty;
        for (int i = 0; i < ss.Count; i++)
        {
            if (i != ss.Count - 1)
            {
                sss = sss + ss[i] + "\n";
            }
            else
            {
                sss += ss[i];
            }
        }

        return DecryptDES(sss, key);
    }

    public static string Load(string fileName)
    {
        return LoadTest(fileName);
    }

    /// <summary>
    /// Rejects names that resolve outside the Config folder with ArgumentException, creates the
    /// directory if needed and overwrites any existing file.
    /// </summary>
    public static void Save(string fileName, string content)
    {
        string filePath = GetLocal_Res_Url(fileName);
        if (!IsInConfigDir(filePath))
        {
            throw new System.ArgumentException("Invalid file name: " + fileName, "fileName");
        }
        FileInfo fi = new FileInfo(filePath);
        if (!fi.Directory.Exists)
        {
            fi.Directory.Create();
        }
        StreamWriter sw = new StreamWriter(filePath);
        sw.Write(content);
        sw.Close();
        sw.Dispose();
    }

    /// <summary>
    /// Uses the same Config-folder check as Save; a file that is already absent is not an error.
    /// </summary>
    public static void Delete(string fileName)
    {
        string filePath = GetLocal_Res_Url(fileName);
        if (!IsInConfigDir(filePath))
        {
            throw new System.ArgumentException("Invalid file name: " + fileName, "fileName");
        }
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }
}
