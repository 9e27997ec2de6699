/*
 * Runs the first startup step: it requests /init, may move to a fallback server once, offers a
 * recommended update and registers the returned asset bundle list. It then times one bundle-size
 * request against each of two CDN base URLs to pick a download host. Next it works out which
 * bundles are missing and asks for their total size, asking the user to confirm above a threshold,
 * and downloads them with an AssetBundleDownloader. At the end it hands the list to
 * AssetBundleManager, loads sound banks and merges the localization CSV before calling Done.
 * Failures loop back through InitApi or BeginDownload, using the InitResult kept in initResult
 * plus the retry counters and flags on the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using BlackSurvival.Model;
using Valvador.Http;
using Valvador.Resource;
using Debug = UnityEngine.Debug;
using AssetBundle = BlackSurvival.Model.AssetBundle;

public class GameInitializeEntry_InitApp : GameInitializeEntryBase
{
	/// <summary>
	/// Static, so it outlives this instance; once set, any later fallbackUri is ignored and the
	/// server switch happens at most once per process.
	/// </summary>
	static bool isUnderFallback = false;
	/// <summary>
	/// Parallel download count passed to the downloader: 2 when the device reports at least two
	/// processors, else 1. It is static and is set to 1 after a failed download, so later downloads
	/// in the process run serially.
	/// </summary>
	static int concurrentDownload = SystemInfo.processorCount >= 2 ? 2 : 1;
	/// <summary>
	/// Cap on automatic retries counted in reTryInitCount, which is shared by /init failures and a
	/// null update list in BeginDownload.
	/// </summary>
	int maxReTryCount = 5;
	int reTryInitCount;
	/// <summary>
	/// Seconds added per retry: the delay is plusDelayValue * reTryInitCount + 1, so the five
	/// automatic retries wait 1, 4, 7, 10 and 13 seconds.
	/// </summary>
	float plusDelayValue = 3.0f;

	/// <summary>
	/// Set when the user declines the update popup, so the repeated /init request goes past that
	/// check.
	/// </summary>
	bool isCheckedUpdate;
	/// <summary>
	/// Set by the first download failure; afterwards SelectFasterCDN skips timing so the toggled
	/// CDN choice stands, and outcomes are logged as changed-CDN events.
	/// </summary>
	bool isChangedCDN;
	int currentProgress;
	/// <summary>
	/// Failures counted after the CDN was changed; this count is reported when a later download
	/// succeeds.
	/// </summary>
	int reTryDownloadCount;

	/// <summary>
	/// Response type of the /init request, filled by RequestDelegate.request; it also carries the
	/// CDN choice made by SelectFasterCDN and toggled by DownloadFailed.
	/// </summary>
	class InitResult
	{
		public string assetDownloadUrlBase;
		public string assetDownloadUrlAws;
		public List<AssetBundle> latestAssetBundles;

		public bool updateRecommended;
		public bool serverCheck;
		public string serverCheckMessage;
		public string fallbackUri;

		/// <summary>
		/// Used only in non-debug builds; debug builds read the static ApiConstants.isSelectedAWS
		/// in both IsSelectedAWS and GetAssetDownloadUrlBase.
		/// </summary>
		private bool isSelectedAWS;

		public InitResult()
		{

		}

		public bool IsSelectedAWS()
		{
			if (Debug.isDebugBuild)
			{
				return ApiConstants.isSelectedAWS;
			}
			else
			{
				return isSelectedAWS;
			}
		}
		public void SetSelectedAWS(bool isSelectedAWS)
		{
			this.isSelectedAWS = isSelectedAWS;
		}

		/// <summary>
		/// Returns assetDownloadUrlAws when the AWS flag applies (the static flag in debug builds,
		/// the instance flag otherwise), else assetDownloadUrlBase.
		/// </summary>
		public string GetAssetDownloadUrlBase()
		{
			if (Debug.isDebugBuild)
			{
				if(ApiConstants.isSelectedAWS)
				{
					return assetDownloadUrlAws;
				}
				else
				{
					return assetDownloadUrlBase;
				}
			}
			else
			{
				if(isSelectedAWS)
				{
					return assetDownloadUrlAws;
				}
				else
				{
					return assetDownloadUrlBase;
				}
			}
		}
	}

	/// <summary>
	/// Assigned only after /init succeeds and its asset info is registered; _Reset clears it, and
	/// DownloadFailed goes back to InitApi while it is null.
	/// </summary>
	InitResult initResult = null;

	public GameInitializeEntry_InitApp()
	{
		title = LocalizationDB.Dynamic("업데이트 정보를 확인 중입니다.");
		this._Reset();
	}

	public override void _Reset()
	{
		this.initResult = null;
	}

	public override void Start()
	{
		progress.SetDebugMsg.Invoke( "Initialize");

		ArchLogger.Log("[GameInitializeEntry_InitApp] Init");
		InitApi();
	}
	void logCallback(string condition, string stackTrace, UnityEngine.LogType logType)
	{
		if (!Debug.isDebugBuild)
		{
			return;
		}

		if (logType == LogType.Exception)
		{
			NGUIDebug.LogString(condition);
			NGUIDebug.LogString(stackTrace);
		}
		else
		{
			NGUIDebug.LogString(condition);
		}
	}

    public HttpRequest InitApiRequest()
    {
        return HttpRequestFactory.Get(ApiConstants.Url("/init"), null);
    }

	public void InitApi()
	{
		ArchLogger.DebugHighlight ("[GameInitializeEntry_InitApp.InitApp] deviceModel = {0}", SystemInfo.deviceModel);
		// Runs before every request, including retries and the call after a fallback switch.
		SingletonMonoBehaviour<AssetBundleManager>.Instance.Clear();

        RequestDelegate.request<InitResult>( this.InitApiRequest(), false, delegate(RequestDelegateError err, InitResult res)
        {
			this.progress.SetDebugMsg.Invoke( "RECV initApi");

			// Checked before err, so a response naming a fallbackUri redirects the first time even
			// if an error came with it; the recursive call then handles the new server's reply
			// normally.
			if (res != null && !isUnderFallback && !string.IsNullOrEmpty(res.fallbackUri))
			{
				this.progress.SetDebugMsg.Invoke( "Fallback");
				ApiConstants.SetServerUrl(res.fallbackUri);
				isUnderFallback = true;

				this.InitApi();
			}
			else if(err != null)
			{
				this.progress.SetDebugMsg.Invoke( "initApi Fail: "+ err.message);
                this.progress.SetSubTitle.Invoke(LocalizationDB.Dynamic("업데이트 정보 요청 실패, 재시도중") + ".");

				Singleton<EventLogger>.inst.LogInitFailed(err != null ? err.message : "AssetBundleInfo Invalid", SystemInfo.deviceModel, Application.systemLanguage.ToString());

				// Example: first failure, count 0, waits 1 s and becomes 1; the sixth failure
				// finds 5, shows the popup and resets to 0, so a user retry gets five more
				// automatic attempts.
				if (reTryInitCount < maxReTryCount)
				{
					float delay = this.plusDelayValue * reTryInitCount + 1.0f;
					reTryInitCount += 1;

					ArchLogger.DebugHighlight ("[GameInitializeEntry_InitApp.InitApp] DelayCall : reTryDelay = {0}" ,delay);
					DelayCall(this.InitApi, delay);
				}
				else
				{
					this.progress.SetDebugMsg.Invoke( "initApi Last: "+ err.message);
					reTryInitCount = 0;
                    PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("업데이트 정보 요청에 실패했습니다.\\n다시 시도하시겠습니까?"), delegate ()
                    {
                        this.InitApi();
                    }, delegate ()
                    {
                        Application.Quit();
                    });
				}
			}else
			{
				this.progress.SetSubTitle.Invoke(string.Empty);

                // Accepting opens the store and quits; declining sets isCheckedUpdate and requests
                // /init again, which this time continues into asset setup.
                if (res.updateRecommended && !this.isCheckedUpdate)
				{
					this.progress.SetDebugMsg.Invoke( "Update Required");
                    PopUpControl.inst.Open(new SimplePopup(ButtonCountType.TWO, PopupTitleType.NOTITLE, LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("새로운 버전이 있습니다.\\n업데이트 하시겠습니까?"), "확인", "취소"), delegate ()
                    {
                        GameUtil.OpenStore();
                        GameUtil.QuitApplication();

                    }, delegate ()
                    {
                        this.isCheckedUpdate = true;
                        this.InitApi();
                    });
                    return;
				}

				// The error callback sets this flag and it is read right after the call, so only
				// errors reported before SetAssetBundleInfo returns stop the flow here.
				bool isFailedAssetInfo = false;
				ArchAssetBundleInitializer.SetAssetBundleInfo(res.latestAssetBundles, delegate (string debugMsg)
				{
					if (debugMsg != null)
					{
						this.progress.SetDebugMsg.Invoke(debugMsg);
					}
				}, delegate(string errMsg)
				{
					// A non-empty error message shows a popup whose only action quits the app.
					if (!string.IsNullOrEmpty(errMsg))
					{
						isFailedAssetInfo = true;
                        PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), errMsg, delegate ()
                        {
                            GameUtil.QuitApplication();
                        });
					}
				});

				if (isFailedAssetInfo)
				{
					this.progress.SetDebugMsg.Invoke( "Load AssetInfo Failed");
					Singleton<EventLogger>.inst.LogInitFailed("AssetBundleInfo Failed", SystemInfo.deviceModel, Application.systemLanguage.ToString());
					ArchLogger.Error("[GameInitializeEntry_IntApp] AssetbundleInfo is Invalied");
					return;
				}

				Singleton<EventLogger>.inst.LogInitSucceed();


				ArchLogger.Log("[GameInitializeEntry_InitApp] InitApi: Success");

				this.initResult = res;

				this.progress.SetProgressValue.Invoke( 1);
				this.helper._Coroutine(this.SelectFasterCDN(this.initResult, this.initResult.assetDownloadUrlBase, this.initResult.assetDownloadUrlAws));
			}
        });
	}

	IEnumerator SelectFasterCDN(InitResult initRes, string primaryURL, string secondaryURL)
	{
		this.progress.SetDebugMsg.Invoke( "SelectCDN");

		// Skipped once a download has failed, so a later pass keeps the host that DownloadFailed
		// toggled to.
		if (!this.isChangedCDN)
		{
			float timeOut = 5.0f; // 5sec

			TimeSpan primaryRTT = TimeSpan.Zero;
			TimeSpan secondaryRTT = TimeSpan.Zero;
			bool isDoneTimer1 = false;
			bool isDoneTimer2 = false;

			GetRountTripTime(initRes, primaryURL, delegate(TimeSpan rtt)
			{
				primaryRTT = rtt;
				isDoneTimer1 = true;
			});

			GetRountTripTime(initRes, secondaryURL, delegate(TimeSpan rtt)
			{
				secondaryRTT = rtt;
				isDoneTimer2 = true;
			});

			// Polls each frame against a 5 s budget of frame time; on timeout the download starts
			// with the current selection and progress value 2 is never set.
			while(!isDoneTimer1 || !isDoneTimer2)
			{
				timeOut -= Time.deltaTime;
				if(timeOut < 0.0f)
				{
					ArchLogger.Error("[CDN - RTT] timeOut");
					BeginDownload(initRes);
					yield break;
				}
				yield return null;
			}

			// AWS wins only if it is over 20% faster: primary 200 ms gives 160 ms, so a secondary
			// of 150 ms picks AWS and 170 ms keeps the primary; ties keep the primary.
			double correctedTime = primaryRTT.TotalMilliseconds * 0.8f;
			ArchLogger.DebugHighlight(string.Format("[CDN - RTT] VALVADOR : {0} ms / correctedTime : {1} ms", primaryRTT.TotalMilliseconds, correctedTime));
            ArchLogger.DebugHighlight(string.Format("[CDN - RTT] AWS : {0} ms", secondaryRTT.TotalMilliseconds));

            if (secondaryRTT.TotalMilliseconds < correctedTime)
            {
				ArchLogger.DebugHighlight("[CDN - RTT] select : AWS");
				initRes.SetSelectedAWS(true);
                Singleton<EventLogger>.inst.LogSelectCDN("AWS", UnityEngine.Application.systemLanguage.ToString());
            }
            else
            {
				ArchLogger.DebugHighlight("[CDN - RTT] select : VALVADOR ");
				Singleton<EventLogger>.inst.LogSelectCDN("VALVADOR", UnityEngine.Application.systemLanguage.ToString());
            }
		}
		this.progress.SetProgressValue.Invoke( 2f);
        BeginDownload(initRes);
	}

	/// <summary>
	/// Measures the time from now until a size request for the first listed bundle on the given
	/// base URL completes, and passes that elapsed time to the callback.
	/// </summary>
	void GetRountTripTime(InitResult initRes, string url, Action<TimeSpan> callback)
	{
		Stopwatch timer = new Stopwatch();
		timer.Start();

		AssetBundle bundle = null;

		try
		{
			// An empty or null list throws here; both probes then report zero, and since 0 < 0 is
			// false the primary host is kept.
			bundle = initRes.latestAssetBundles[0];
		}
		catch(Exception e)
		{
			ArchLogger.Error("[GameInitializeEntry_InitApp.GetRountTripTime] error = {0}", e.Message);
			callback.Invoke(TimeSpan.Zero);
			return;
		}
		this.progress.SetDebugMsg.Invoke( "SelectCDN RTT");
		new AssetBundleSizeChecker().RequestTotalSize(url, new List<AssetBundle>() { bundle }, delegate (long totalSize)
		{
			this.progress.SetDebugMsg.Invoke( "SelectCDN RTT2");
			timer.Stop();
			callback.Invoke(timer.Elapsed);
		});
	}

	void BeginDownload(InitResult initRes)
	{
		this.progress.SetDebugMsg.Invoke( "Start Download");

		// A null result is treated as an error and leads to a retry; an empty list means nothing
		// needs downloading.
		List<AssetBundle> downloadAssets = AssetBundles.Instance.IsUpdateRequired(initRes.latestAssetBundles);

		if (downloadAssets == null)
		{
			this.progress.SetDebugMsg.Invoke( "AssetList Error");
			ArchLogger.Log("[GameInitializeEntry_InitApp] Create Donwloader");
			this.progress.SetSubTitle.Invoke(LocalizationDB.Dynamic("업데이트 정보 요청 실패, 재시도중"));
			// Unlike /init failures, this retry calls InitApi at once with no delay, sharing
			// reTryInitCount and its cap.
			if (reTryInitCount < maxReTryCount)
			{
				reTryInitCount += 1;
				InitApi();
			}
			else
			{
				reTryInitCount = 0;
				PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("추가 리소스 정보 요청에 실패했습니다.\\n다시 시도하시겠습니까?"), delegate ()
				{
					InitApi();
				}, delegate ()
				{
					Application.Quit();
				});
			}
			return;
		}

		ArchLogger.Log("[GameInitializeEntry_InitApp] downloadAssetsCount: {0}", downloadAssets.Count);

		if (downloadAssets.Count == 0)
		{
			this.progress.SetDebugMsg.Invoke( "Download Not Required");
			OnFinishDownload(initRes);
			return;
		}

		AssetBundleSizeChecker sizeChecker = new AssetBundleSizeChecker();
		this.progress.SetDebugMsg.Invoke( "CalcSize");
		sizeChecker.RequestTotalSize(initRes.GetAssetDownloadUrlBase(), downloadAssets, delegate (long totalSize)
		{
			this.progress.SetDebugMsg.Invoke( "AssetSize Recv");

			// A total of zero skips the download and finishes straight away.
			if (totalSize == 0)
			{
				OnFinishDownload(initRes);
				return;
			}

			this.progress.SetProgressValue.Invoke(3);
			string msg = LocalizationDB.Dynamic("추가 리소스 다운로드를 시작합니다.");
			if (totalSize > 0)
			{
				// Converts bytes to megabytes with two decimals, e.g. 5,242,880 bytes shows
				// 5.00MB, wrapped in NGUI color markup; a negative total leaves the size out.
				msg += string.Format("\\n\\n{1}: [E82C0C]{0:0.00}MB[-]", (totalSize / (1024f * 1024f)), LocalizationDB.Dynamic("전체크기"));
			}

			// At or below the threshold the download starts without asking; above it, confirming
			// tracks an analytics event and starts the download, and cancel quits.
			if (totalSize <= SceneTitle.NO_DOWNLOAD_SIZE_ALERT_THRESHOLD)
			{
				this.helper._Coroutine(this.Download(initRes, downloadAssets, totalSize));
			}else
			{
				PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE , PopupTitleType.NOTITLE, LocalizationDB.Dynamic("알림"), msg, "확인", "취소", delegate ()
				{
					com.adjust.sdk.Adjust.trackEvent("petjzx");
					this.helper._Coroutine(Download(initRes, downloadAssets, totalSize));
				}, GameUtil.QuitApplication);
			}
		});
	}

	/// <summary>
	/// Reuses any AssetBundleDownloader already in the scene, else creates a GameObject to host a
	/// new one.
	/// </summary>
	AssetBundleDownloader CreateDownloader()
	{
		UnityEngine.Object obj = UnityEngine.Object.FindObjectOfType(typeof(AssetBundleDownloader));
		if (obj != null)
		{
			return obj as AssetBundleDownloader;
		}

		GameObject newObject = new GameObject("AssetBundleDownloader");
		newObject.name = "AssetBundleDownloader";
		return newObject.AddComponent<AssetBundleDownloader>();
	}

	IEnumerator Download(InitResult result, List<AssetBundle> downloadAssets, long totalSize)
	{
		this.progress.SetDebugMsg.Invoke("Downloading");
		AssetBundleDownloader downloader = this.CreateDownloader();
		downloader.Download(result.GetAssetDownloadUrlBase(), downloadAssets, totalSize, GameInitializeEntry_InitApp.concurrentDownload);
		float beginTime = Time.time;

		// Depends on the States enum order: every value up to Running counts as still working, any
		// later state ends the wait, and only Complete counts as success.
		while ((int)downloader.State <= (int)AssetBundleDownloader.States.Running)
		{
			yield return null;
		}

		this.progress.SetDebugMsg.Invoke( "Download Done");

		if (downloader.State != AssetBundleDownloader.States.Complete)
		{
			// From here on every download in this process runs one at a time.
			GameInitializeEntry_InitApp.concurrentDownload = 1;
			DownloadFailed(downloader, downloadAssets.Count);
			yield break;
		}

		Singleton<EventLogger>.inst.LogAssetBundleDownload(true, downloadAssets.Count, string.Empty);

		if (isChangedCDN)
		{
			Singleton<EventLogger>.inst.LogChangedResultCDN(true, reTryDownloadCount, string.Empty, string.Empty);
		}

		ArchLogger.DebugHighlight ("Time: {0}", Time.time - beginTime);
		OnFinishDownload(result);
	}

	void OnFinishDownload(InitResult result)
    {
        com.adjust.sdk.Adjust.trackEvent("2i54to");
        progress.SetDebugMsg.Invoke( "Download Finalize");

		// Registers the full latest list, not only the bundles just downloaded.
		SingletonMonoBehaviour<AssetBundleManager>.Instance.InputLatestAssetBundles(result.latestAssetBundles);
		MonoBehaviourInstance<SoundLoader>.inst.LoadBanks();
		helper._Coroutine(MergeL10n(result));
    }

    IEnumerator MergeL10n(InitResult result)
    {
		this.progress.SetDebugMsg.Invoke( "Load L10n");

        // An empty path skips reading; a read exception is logged and leaves csvData empty, so the
        // step still finishes without a merge.
        string csvPath = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetAssetFullPath("L10n");
		string csvData = string.Empty;
		if (csvPath.Length > 0)
		{
			try
			{
				this.progress.SetDebugMsg.Invoke( "L10n ReadFiles");
				csvData = ArchFileHandler.ReadFile(csvPath);
			}
			catch (Exception ex)
			{
				ArchLogger.Error(ex.Message);
			}
		}

		if (csvData.Length > 0) {
			this.progress.SetDebugMsg.Invoke( "L10n Merge");
			LocalizationDB.Merge(csvData);
		}

		// Waits for the merge to finish before progress 4 and Done.
		while (LocalizationDB.isMerging){
			yield return null;
		}

		this.progress.SetProgressValue.Invoke(4);
		this.Done();
    }

	/// <summary>
	/// Builds failMessage from the first downloader exception, or from the state name if there is
	/// none, and logs every exception. It toggles the CDN so retries alternate between hosts, then
	/// shows an error popup that retries the download.
	/// </summary>
	void DownloadFailed(AssetBundleDownloader downloader, int assetCount)
	{
		this.progress.SetDebugMsg.Invoke( "Download Failed");
		ArchLogger.Log("[GameInitializeEntry_InitApp.DownloadFailed] Fail: " + downloader.State);

		string failMessage = downloader.State.ToString();
		if (downloader.Exceptions != null && downloader.Exceptions.Count > 0)
		{
			failMessage = downloader.Exceptions[0].ToString();
			ArchLogger.Log("[init] failed to download assetBundle");
			foreach (Exception exception in downloader.Exceptions)
			{
				if (exception != null)
				{
					ArchLogger.Log("Causes: " + exception.ToString());
				}
			}
		}


		if (this.initResult == null)
		{
			this.progress.SetDebugMsg.Invoke( "Retry Download Init Null");
			ArchLogger.Error("[GameInitializeEntry_InitApp.DownloadFailed] initResult is null");

			this.InitApi();
			return;
		}

		this.progress.SetDebugMsg.Invoke( "Retry Download");

		// The first failure only marks the CDN as changed; later failures increase
		// reTryDownloadCount.
		if (this.isChangedCDN)
		{
			this.reTryDownloadCount++;

			Singleton<EventLogger>.inst.LogChangedResultCDN(false, 0, failMessage, Application.systemLanguage.ToString());
		}
		else
		{
			this.isChangedCDN = true;

			Singleton<EventLogger>.inst.LogChangeCDN(Application.systemLanguage.ToString(), failMessage);
		}

		// Example: the primary host fails, so the next attempt uses AWS; if that also fails, the
		// attempt after goes back to the primary.
		this.initResult.SetSelectedAWS(!this.initResult.IsSelectedAWS());

		Singleton<EventLogger>.inst.LogAssetBundleDownload(false, assetCount, failMessage);

        PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("리소스 다운로드에 실패했습니다.\\n네트워크 연결을 확인해주세요."), delegate ()
        {
            // Destroying the failed downloader's GameObject makes CreateDownloader build a fresh
            // one for the retry, which goes straight to BeginDownload without timing the CDNs
            // again.
            UnityEngine.Object.Destroy(downloader.gameObject);
            if (this.initResult != null)
            {
                this.BeginDownload(this.initResult);
            }
            else
            {
                this.InitApi();
            }
        });
	}



}
