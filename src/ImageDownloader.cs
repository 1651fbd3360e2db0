/*
 * Fetches promotional content from a remote server and loads it into textures that other code
 * reads through the public fields and flags. Start launches two coroutines: the banner path reads
 * a per-language text file of app names, a rotation count and a duration, then downloads up to
 * three banner images. The dialog path reads a second file with a promo code and app name and
 * downloads three dialog images only when that code has not been seen before. Completion is
 * signalled through isReadyToSetImages and isReadyToSetDialogImages, and changeBanner then rotates
 * the active banner texture and its store link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Security.Cryptography;
using System.Text;

public class ImageDownloader : MonoBehaviour
{
    public static ImageDownloader instance = null;
    public string promoServerURL = "http://www.promo-server.example/";
    private string serverURL = string.Empty;
    private string serverDialogURL = string.Empty;

    /// <summary>
    /// Language files are named filePrefix + language + ".txt"; for language "de" that is
    /// "wordtravelturkish_de.txt". defaultFileName is used when the language file is not reachable.
    /// </summary>
    private string filePrefix = "wordtravelturkish_";
    private string defaultFileName = "wordtravelturkish_tr.txt";

    public Texture2D app1Texture;
    public Texture2D app2Texture;
    public Texture2D app3Texture;
    public Texture2D activeTexture;

    public string GooglePlayOrAppStoreLink;
    public string GooglePlayOrAppStoreLinkForDialog;

    public string devStoreURI;

    private string app1Name;
    private string app2Name;
    private string app3Name;
    private string app1Link;
    private string app2Link;
    private string app3Link;

    private string localeLanguage;

    public bool isReadyToSetImages = false;
    public bool isShownDialogImage = false;
    public bool isReadyToSetDialogImages = false;

    public bool isBannerFileDownLoadCompleted = false;
    public bool isDialogFileDownLoadCompleted = false;

    public string promoteAppName;
    public Texture2D promoteMain;
    public Texture2D promoteYes;
    public Texture2D promoteCancel;

    public int promoteCode;

    /// <summary>
    /// 1-based index of the banner that the next changeBanner call shows; it cycles from 1 to
    /// bannerCount.
    /// </summary>
    public int activeBanner = 1;
    public int bannerCount = 0;

	public float bannerDuration = 10f;
	public float bannerDurationCounter = 0f;

   

    /// <summary>
    /// Singleton: the first instance is kept, and any later one destroys its GameObject.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
           instance = this;
        }
        else if (instance != this)
        {

            Destroy(gameObject);
        }


        DontDestroyOnLoad(gameObject);

        Debug.Log("Awake of image downloader...");
    }

    public void Start()
    {
        
        // Offline devices and devices with ads removed skip all downloads, so every ready flag
        // stays false and every texture stays null.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

		if (isAdsRemoved())
        {
            return;
        }

       
       // The dialog folder sits under the banner folder, so both URLs depend on promoServerURL.
       serverURL = promoServerURL + "android/";
       serverDialogURL = serverURL + "endDialog/";
    

        localeLanguage = PlayerPrefs.GetString("language", "en");

		// Both coroutines run concurrently and are independent; each waits its own 5 seconds
		// before its first request.
		StartCoroutine(SetBannerImage()); 
  
        StartCoroutine(SetDialogImage()); 

       
    }

	/// <summary>
	/// The flag is bound to this device: it hashes "OpenAds" plus a salt and the device identifier
	/// with SHA-256, so a value copied from another device does not match.
	/// </summary>
	public bool isAdsRemoved()
    {
        string secretBase = "NOADS_SALT_PLACEHOLDER" + SystemInfo.deviceUniqueIdentifier;
        SHA256Managed sha = new SHA256Managed();
        string secretHash = string.Empty;

        byte[] data = sha.ComputeHash(Encoding.UTF8.GetBytes("OpenAds" + secretBase), 0, Encoding.UTF8.GetByteCount("OpenAds" + secretBase));
        foreach (byte b in data)
        {
            // "x2" gives two lowercase hex digits per byte, producing a 64-character string that
            // must match the stored value exactly.
            secretHash += b.ToString("x2");
        }

        string retrievedHash = PlayerPrefs.GetString("noads", string.Empty);
        if (retrievedHash == secretHash)
            return true;
        else
            return false;
    }


    private void PrintFileInfo()
    {
        Debug.Log("app1Name"+app1Name);
        Debug.Log("app2Name"+app2Name);
        Debug.Log("app3Name"+app3Name);
        Debug.Log("bannerCount" + bannerCount);
        Debug.Log("bannerDuration" + bannerDuration);
    }


    public IEnumerator SetBannerImage()
	{
        yield return new WaitForSeconds(5f);

        yield return StartCoroutine(readGameFile());
	}

    public IEnumerator SetDialogImage()
    {
        yield return new WaitForSeconds(5f);

        yield return StartCoroutine(readDialogGameFile());

        // The images are fetched only when readDialogGameFile found a promo code not seen before
        // and set both flags.
        if (isShownDialogImage && isDialogFileDownLoadCompleted)
        {
           
            yield return StartCoroutine(downloadDialogImages());

            // downloadDialogImage clears isDialogFileDownLoadCompleted if any of the three
            // downloads fails, so the dialog is ready only when all three succeeded.
            isReadyToSetDialogImages = isDialogFileDownLoadCompleted;
        }
    }



	public void changeBanner()
	{
		// A banner whose texture failed to download is skipped: activeTexture and the link keep
		// their previous values, but the index still advances.
		if (activeBanner == 1 && app1Texture != null)
		{
			activeTexture = app1Texture;
            GooglePlayOrAppStoreLink = "market://details?id=" + app1Name;
		}
		else if (activeBanner == 2 && app2Texture != null)
		{
			activeTexture = app2Texture;
            GooglePlayOrAppStoreLink = "market://details?id=" + app2Name;
		}
		else if (activeBanner == 3 && app3Texture != null)
		{
			activeTexture = app3Texture;
            GooglePlayOrAppStoreLink = "market://details?id=" + app3Name;
		}

		// The index is incremented first and wraps to 1 once it passes bannerCount. With
		// bannerCount 3: 2 becomes 3, and 3 becomes 4, which equals 3 + 1 and so resets to 1.
		activeBanner = ( (activeBanner += 1) == bannerCount +1 )? 1 : activeBanner;
		bannerDurationCounter = bannerDuration;
	}


    private IEnumerator readGameFile()
    {
        // A HEAD request checks whether the language file exists before it is downloaded.
        string filename = filePrefix + localeLanguage + ".txt";
        string fullPath = serverURL + filename;

        //Check if local language file exists on server
        UnityWebRequest uwr = UnityWebRequest.Head(fullPath);
        yield return uwr.SendWebRequest();

        // Any error on the HEAD request, including an HTTP error status reported through error,
        // switches to the default language file.
        if (uwr.isNetworkError || !String.IsNullOrEmpty(uwr.error))
        {
            fullPath = serverURL + defaultFileName;
        }
        uwr.Dispose();

        //Load file from server
        UnityWebRequest www = UnityWebRequest.Get(fullPath);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            www.Dispose();
            yield break;
        }

        string longStringFromFile = www.downloadHandler.text;
        www.Dispose();

        if (!String.IsNullOrEmpty(longStringFromFile))
        {
            yield return null;

            // Splitting on both "\r" and "\n" and dropping empty entries means CRLF line endings
            // and blank lines do not shift the line indices.
            List<string> lines = new List<string>(longStringFromFile.Split(new[] { "\r", "\n"}, StringSplitOptions.RemoveEmptyEntries));

            if (lines.Count == 0){
                 Debug.Log("lines count o :"+lines.Count);
                yield break;
            }
    
// Line layout: 0–2 app names, 3 banner count, 4 duration, 5–7 links. With four or fewer lines
// nothing is parsed and bannerCount keeps its previous value, which starts at 0.
if (lines.Count > 4)
            {
app1Name = lines[0];
            app2Name = lines[1];
            app3Name = lines[2];


            if (!int.TryParse(lines[3], out bannerCount))
            {
                Debug.Log(lines[3]);
                yield break;
            }
            else
            {
                Debug.Log("banner count "+bannerCount);
            }

            // The duration is read only when there is at least one banner, so bannerCount 0 keeps
            // the previous bannerDuration.
            if(bannerCount > 0)
            if (!float.TryParse(lines[4], out bannerDuration))
            {
                yield break;
            }
            
            }

            Debug.Log("bannerDuration "+bannerDuration);


            //lines[5,6,7] app links
            if (lines.Count > 7 && lines[5] != null)
            {
                // Links are stored only when at least eight lines exist; changeBanner builds its
                // store link from the app names rather than from these fields.
                app1Link = lines[5];
                app2Link = lines[6];
                app3Link = lines[7];
            }


            // Each banner is fetched as "<appName>_banner.png" in order, and each download
            // finishes before the next one starts.
            if(bannerCount > 0)
			yield return StartCoroutine(downloadBannerImage(1, serverURL + app1Name + "_banner.png")); 
            if(bannerCount > 1)
            yield return StartCoroutine(downloadBannerImage(2, serverURL + app2Name + "_banner.png"));
            if (bannerCount > 2)
                yield return StartCoroutine(downloadBannerImage(3, serverURL + app3Name + "_banner.png")); 

            

            // This is set even when some banner downloads failed; those slots stay null, and
            // changeBanner skips them.
            isReadyToSetImages = true;

        }
        else
        {
            Debug.Log("long string is null or empty");
        }

    }





   private IEnumerator readDialogGameFile()
    {
        string filename = filePrefix + localeLanguage + ".txt";
        string fullPath = serverDialogURL + filename;

        //Check if local language file exists on server
        UnityWebRequest uwr = UnityWebRequest.Head(fullPath);
        yield return uwr.SendWebRequest();

        if (uwr.isNetworkError || !String.IsNullOrEmpty(uwr.error))
        {
            fullPath = serverDialogURL + defaultFileName;
        }
        uwr.Dispose();

        //Load file from server
        UnityWebRequest www = UnityWebRequest.Get(fullPath);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            www.Dispose();
            yield break;
        }



        string longStringFromFile = www.downloadHandler.text;
        www.Dispose();

        Debug.Log(longStringFromFile);

        if (!String.IsNullOrEmpty(longStringFromFile))
        {
            yield return null;

            List<string> lines = new List<string>(longStringFromFile.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries));


            if (lines.Count > 1)
            {
                bool success = int.TryParse(lines[0], out promoteCode);

                if(success)
                {
                    // An unparsable code leaves isShownDialogImage false, so no dialog images are
                    // fetched.
                    isShownDialogImage = checkPromoteNumber(promoteCode); 
                }


                if (isShownDialogImage)
                {
                    promoteAppName = lines[1];
                    GooglePlayOrAppStoreLinkForDialog = "market://details?id=" + promoteAppName;
                    isDialogFileDownLoadCompleted = true;
                }


               
            }



        }

    }



    /// <summary>
    /// Returns true and stores the code when none is stored yet or when it differs from the stored
    /// one. With 3 stored, the code 3 returns false and the code 4 stores 4 and returns true.
    /// </summary>
    bool checkPromoteNumber(int promoteNumber)
    {
        bool ret = false;

        if (PlayerPrefs.HasKey("promoteNumber"))
        {
            if (PlayerPrefs.GetInt("promoteNumber", 1) == promoteNumber)
            {
                ret = false;
            }
            else
            {
                PlayerPrefs.SetInt("promoteNumber", promoteNumber);
                ret = true;
            }
        }
        else
        {
            PlayerPrefs.SetInt("promoteNumber", promoteNumber);
            ret = true;
        }

        return ret;
    }


    /// <summary>
    /// Downloads banners 1 to bannerCount (at most three) using the same URL pattern as
    /// readGameFile.
    /// </summary>
    private IEnumerator downloadBannerImages()
    {

        if (bannerCount > 0)
            yield return StartCoroutine(downloadBannerImage(1, serverURL+ app1Name + "_banner.png"));
        if (bannerCount > 1)
            yield return StartCoroutine(downloadBannerImage(2, serverURL + app2Name + "_banner.png"));
        if (bannerCount > 2)
            yield return StartCoroutine(downloadBannerImage(3, serverURL + app3Name + "_banner.png"));
    }


    private IEnumerator downloadDialogImages()
    {
       
        // Images are fetched one after another as _main, _yes and _no, filling promoteMain,
        // promoteYes and promoteCancel.
        yield return StartCoroutine(downloadDialogImage(1, serverDialogURL + promoteAppName + "_main.png"));
        yield return StartCoroutine(downloadDialogImage(2, serverDialogURL + promoteAppName + "_yes.png"));
        yield return StartCoroutine(downloadDialogImage(3, serverDialogURL + promoteAppName + "_no.png"));
        
    }

	private IEnumerator downloadBannerImage(int textureNumber, string url)
	{
        // The 4x4 size is only a starting size; LoadImageIntoTexture resizes the texture to the
        // downloaded image.
        Texture2D texture = new Texture2D(4, 4, TextureFormat.DXT1, false);

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Accept", "*/*");
        headers.Add("Accept-Encoding", "gzip, deflate");
        headers.Add("User-Agent", "runscope/0.1");
        using (WWW www = new WWW(url, null, headers))
        {
            yield return www;
            // On a download error the slot is left untouched, so any texture loaded earlier stays
            // in place.
            if (www.error != null)
            {
                Debug.Log("hata var hata " + www.error);
                yield break;
            }

            try
            {
                // Decoding failures are caught here, so a bad image ends only this coroutine and
                // the remaining banners still download.
                www.LoadImageIntoTexture(texture);
            }
            catch (Exception exception)
            {
                Debug.Log("hata  " + exception.Message);
                yield break;
            }

            Debug.Log("oldu  " + url);

            // A textureNumber outside 1–3 discards the loaded texture.
            if (textureNumber == 1)
                app1Texture = texture;
            else if (textureNumber == 2)
                app2Texture = texture;
            else if (textureNumber == 3)
                app3Texture = texture;

        }
    }

   
   private IEnumerator downloadDialogImage(int textureNumber, string url)
    {
        Texture2D texture = new Texture2D(4, 4, TextureFormat.DXT1, false);

        using (WWW www = new WWW(url))
        {
            yield return www;
            if (www.error != null)
            {
                Debug.Log("hata var hata " + www.error);
                // Clearing this flag makes SetDialogImage report the dialog as not ready.
                isDialogFileDownLoadCompleted = false;
                yield break;
            }
            www.LoadImageIntoTexture(texture);
        }


        if (textureNumber == 1)
            promoteMain = texture;
        else if (textureNumber == 2)
            promoteYes = texture;
        else if (textureNumber == 3)
            promoteCancel = texture;
    }


}
