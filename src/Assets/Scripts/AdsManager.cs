using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    // Ad Network
    public enum Networks { ADMOB, HEYZAP };
    // Ad Types
    public enum AdTypes { BANNER, INTERSTITIAL };
    // Banner postions
    public enum BannerPosition { TOP, BOTTOM };
    public static AdsManager me = null;
    // Properties    
    private Hashtable adHash = null;
    private Hashtable networkHash = null;
    private bool initializeIt = false;
    public string appName = "prosoccer";
    public float interstitialSpan = 0.0f;
    private Hashtable currencyHash = new Hashtable();
    private Dictionary<string, bool> adParams = new Dictionary<string, bool>();
    private float lastInterstitialShown = float.MinValue;
    private float interstitialDelay = 120.0f;
    static bool configLoaded = false;
    private bool adsActive = true;
    public static bool CreateManager()
    {
        if (me == null)
        {
            GameObject admanager = new GameObject("AdsManager");
            DontDestroyOnLoad(admanager);
            me = admanager.AddComponent<AdsManager>();
            return true;
        }
        return false;
    }

    void Start()
    {

        if (!this.initializeIt)
        {
            this.initializeIt = true;
            StartCoroutine(DownloadConfig());
        }
    }

    IEnumerator DownloadConfig()
    {
        string platform = string.Empty;
#if UNITY_ANDROID
        platform = "android";
#endif
#if UNITY_IPHONE || UNITY_IPAD
        platform = "ios";
#endif
        WWW config = new WWW("http://config.settings-host.example/adconfig.aspx?app=" + appName + "&platform=" + platform);
        yield return config;

        if (config.error == null)
        {
            ParseConfig(config.text, false);
        }
        else if (PlayerPrefs.GetString("AdConfig", string.Empty) != string.Empty)
        {
            ParseConfig(PlayerPrefs.GetString("AdConfig", string.Empty), true);
        }
        config.Dispose();
    }

    public bool IsFeatureEnabled(string name)
    {
        if (this.adParams.ContainsKey(name))
        {
            return this.adParams[name];
        }
        return false;
    }

    private AdTypes GetAdType(string name)
    {
        return (AdTypes) System.Enum.Parse(typeof(AdTypes), name.ToUpperInvariant());
    }

    private Networks GetNetworkType(string name)
    {
        return (Networks) System.Enum.Parse(typeof(Networks), name.ToUpperInvariant());
    }

    private void ParseConfig(string data, bool fromCache)
    {
        string[] adTypes = {"Banner", "Interstitial"};

        if (data != string.Empty)
        {
            try
            {
                XmlDocument xmlConfig = new XmlDocument();
                xmlConfig.LoadXml(data);
                adHash = new Hashtable();
                networkHash = new Hashtable();
                adsActive = true;
                XmlAttribute attribute;
                for (int i = 0; i < xmlConfig.DocumentElement.Attributes.Count; i++ )
                {
                    attribute = xmlConfig.DocumentElement.Attributes[i];
                    this.adParams[attribute.Name] = attribute.Value.ToLower() == "true";
                    if (attribute.Name.ToLower() == "enabled" && attribute.Value.ToLower() == "false")
                    {
                        adsActive = false;
                    }
                }
                if (adsActive)
                {
                    attribute = xmlConfig.DocumentElement.Attributes.GetNamedItem("InterstitialDelay") as XmlAttribute;
                    if (attribute != null)
                    {
                        interstitialDelay = float.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    attribute = xmlConfig.DocumentElement.Attributes.GetNamedItem("InterstitialSpan") as XmlAttribute;
                    if (attribute != null)
                    {
                        interstitialSpan = float.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                    }

                    for (int counter = 0; counter < xmlConfig.DocumentElement.ChildNodes.Count; counter++)
                    {

                        XmlNode currentNetworkNode = xmlConfig.DocumentElement.ChildNodes[counter];
                        string networkName = currentNetworkNode.Name;
                        if (networkName.StartsWith("_")) // defaults
                        {
                            continue;
                        }
                        // add in network list:
                        networkHash[GetNetworkType(networkName)] = true;

                        string pubId = currentNetworkNode.Attributes.GetNamedItem("Pubid").Value;

                        string sign = null;
                        attribute = currentNetworkNode.Attributes.GetNamedItem("Sign") as XmlAttribute;
                        if (attribute != null)
                        {
                            sign = attribute.Value;
                        }

                        attribute = currentNetworkNode.Attributes.GetNamedItem("Currency") as XmlAttribute;
                        if (attribute != null)
                        {
                            currencyHash[GetNetworkType(networkName)] = attribute.Value;
                        }

                        int perSum = 0;
                        for (int at = 0; at < adTypes.Length; at++)
                        {
                            string attributeName = adTypes[at];
                            attribute = currentNetworkNode.Attributes.GetNamedItem(attributeName) as XmlAttribute;
                            if (attribute != null)
                            {
                                ArrayList adArray = (ArrayList) adHash[GetAdType(attribute.Name)];
                                if (adArray == null)
                                {
                                    adArray = new ArrayList();
                                    adHash[GetAdType(attribute.Name)] = adArray;
                                }
                                int percent = Int32.Parse(attribute.Value);
                                if (percent > 0)
                                {
                                    perSum += percent;
                                    Hashtable networkData = new Hashtable();
                                    networkData["percentage"] = percent;
                                    networkData["network"] = GetNetworkType(networkName);
                                    adArray.Add(networkData);
                                }
                            }
                        }
                        // Initialize network - set up parameters
                        InitializeNetwork(GetNetworkType(networkName), pubId);
                    }
                }
                configLoaded = adsActive;
                if (!fromCache)
                {
                    PlayerPrefs.SetString("AdConfig", data);
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }

            if (!SceneBase.isPro)
            {
                // after everything is loaded
                ShowBannerAd();
                RequestInterstitialAd();
            }
        }
    }

    private void InitializeNetwork(Networks network, string pubId)
    {
        switch (network)
        {
            // initialize Admob
            case Networks.ADMOB:
                AdMob.interstitialReceivedAdEvent += InterstitialAdLoaded;
                break;
            // initialize heyzap
            case Networks.HEYZAP:
                HeyzapAds.start(pubId, HeyzapAds.FLAG_NO_OPTIONS);
                break;
        }
    }

    public static void ShowBannerAd()
    {
        if (configLoaded)
        {
            string[] pubParams = me.currencyHash[Networks.ADMOB].ToString().Split(',');
            AdMob.createBanner(pubParams[0], pubParams[0], AdMobBanner.SmartBannerLandscape, AdMobLocation.BottomCenter);
        }
    }

    public static void HideBanner()
    {
        if (configLoaded)
        {
            AdMob.destroyBanner();
        }
    }

    public static void RequestInterstitialAd()
    {
        if (me != null && configLoaded && Time.time > me.lastInterstitialShown + me.interstitialDelay)
        {
            me.lastInterstitialShown = Time.time;
            ArrayList adArray = (ArrayList)me.adHash[AdTypes.INTERSTITIAL];

            // create random percentage for network and then show interstitial
            float randomMark = UnityEngine.Random.Range(0.0f, 100.0f);
            float left = 0.0f;
            for (int i = 0; adArray != null && i < adArray.Count; i++)
            {
                Hashtable networkData = (Hashtable)adArray[i];
                float percentageSpan = (int)networkData["percentage"];
                AdsManager.Networks networkType = (AdsManager.Networks)(int)networkData["network"];
                if (randomMark >= left && randomMark <= left + percentageSpan)
                {
                    // we've got it:
                    switch (networkType)
                    {
                        case Networks.ADMOB:
                            string[] pubParams = me.currencyHash[Networks.ADMOB].ToString().Split(',');
                            AdMob.requestInterstital(pubParams[1], pubParams[1]);
                            break;
                        case Networks.HEYZAP:
                            HZInterstitialAd.show("default");
                            break;
                    }
                }
                left += percentageSpan;
            }
        }
    }

    public static void ShowInterstitialAd()
    {
        if (configLoaded)
        {
            AdMob.displayInterstital();
        }
    }

    public void InterstitialAdLoaded()
    {
        ShowInterstitialAd();
    }
}
