/*
 * Downloads a list of asset bundles as gzip files, a bounded number at a time, on a coroutine
 * owned by a singleton. Download deletes any existing local copies, queues every bundle and starts
 * DownloadAssetBundles. Each frame, that coroutine passes finished requests to OnDownload, updates
 * title-screen progress from the bytes read, then opens new requests up to MaxConcurrentDownload.
 * State is the shared switch: the loop runs only while it is Downloading, any recorded exception
 * sets Error, Abort sets Aborted, and the coroutine sets Complete only if the state is still
 * Downloading when it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BlackSurvival.Model;
using Valvador.Http;
using UnityEngine;

namespace Valvador.Resource {
    public class AssetBundleDownloader : SingletonMonoBehaviour<AssetBundleDownloader> {
        private Queue<BlackSurvival.Model.AssetBundle> queue = new Queue<BlackSurvival.Model.AssetBundle>();
        private List<HttpRequest> requests = new List<HttpRequest>();

        private List<BlackSurvival.Model.AssetBundle> downloading = new List<BlackSurvival.Model.AssetBundle>();
        private List<System.Exception> exceptions = new List<System.Exception>();
        private States state = States.Initialized;
        private long totalSize;
        /// <summary>
        /// Upper limit on requests in flight. Download replaces it only when given a positive
        /// argument.
        /// </summary>
        public int MaxConcurrentDownload = 1;
        private static System.Action<HttpRequest> cdn;

        public enum States {
            Initialized,
            Downloading,
            Complete,
            Error,
            Aborted,
            Running = Downloading,
        }

        public States State {
            get { return this.state; }
            private set { this.state = value; }
        }

        public bool IsDownloading {
            get { return this.State == States.Downloading; }
        }

        public bool IsEnd {
            // Relies on enum order, so Complete, Error and Aborted all count as ended.
            get { return this.State >= States.Complete; }
        }

        public int TotalDownload { get; private set; }

        public int Downloaded { get; private set; }

        public List<BlackSurvival.Model.AssetBundle> Downloading {
            get { return this.downloading; }
        }

        public List<System.Exception> Exceptions {
            get { return this.exceptions; }
        }

        private void OnDestroy() {
            this.Abort();
        }
        public bool Download(string assetDownloadUrlBase, List<BlackSurvival.Model.AssetBundle> latestAssetBundles, long totalSize, int concurrentDownload = 0) {
            ArchLogger.Log("[AssetBundleDownloader] totalSize: {0}, concurrent: {1}", totalSize, concurrentDownload);

            if (0 < concurrentDownload) {
                this.MaxConcurrentDownload = concurrentDownload;
            }

            // Throws before any file is deleted or queued, so a running download keeps its queue.
            if (this.IsDownloading) {
                throw new System.Exception("Already downloading");
            }

            foreach (var assetBundle in latestAssetBundles) {
                // Both branches queue the bundle. An existing file is deleted first, so the old
                // copy is gone before the new one is written.
                if(assetBundle.IsFileExists)
                {
                    System.IO.File.Delete(assetBundle.FullPath);
                    this.queue.Enqueue(assetBundle);
                }
                else{
                    this.queue.Enqueue(assetBundle);
                }
            }

            this.State = States.Downloading;
            this.totalSize = totalSize;
            this.TotalDownload = this.queue.Count;
            this.Downloaded = 0;
            this.downloading.Clear();
            this.exceptions.Clear();

            // For an empty list, no coroutine starts: the state becomes Complete at once and the
            // method returns false.
            if (0 < this.TotalDownload) {
                this.StartCoroutine("DownloadAssetBundles", assetDownloadUrlBase);
                return true;
            }

            this.State = States.Complete;
            return false;
        }

        public void Abort() {
            if (this.IsDownloading) {
                // Stopping by name works because the coroutine was started by the same string
                // name.
                this.StopCoroutine("DownloadAssetBundles");
                this.requests.ForEach(req => {
                    req.Dispose();
                });
                this.requests.Clear();
                this.queue.Clear();
                this.State = States.Aborted;
            }
        }

        private void OnDownload(HttpRequest req) {
            System.Exception exception = null;
            BlackSurvival.Model.AssetBundle info = (BlackSurvival.Model.AssetBundle)req.Tag;
            // Matches by name, so all entries that share the finished bundle's name are removed.
            this.downloading.RemoveAll(d => d.name == info.name);

            // Only a success increments Downloaded and registers the bundle. A failure records
            // either the request's own exception or one built from its state.
            if (req.ResultState.IsOK()) {
                this.Downloaded++;
                BlackSurvival.Model.AssetBundles.Instance.Add(info);
            } else if (null != req.Exception) {
                exception = req.Exception;
            } else {
                exception = new System.Exception("HTTP client error : " + req.State.ToString());
            }

            req.Dispose();

            if (null != exception) {
                this.exceptions.Add(exception);
            }
        }

        private IEnumerator DownloadAssetBundles(string assetDownloadUrlBase) {
            Predicate<HttpRequest> isFinal = req => req.State.IsFinal();

            if (!Directory.Exists(BlackSurvival.Model.AssetBundle.AssetBundlePath)) {
                Directory.CreateDirectory(BlackSurvival.Model.AssetBundle.AssetBundlePath);
            }

            Dictionary<int, long> downloadedSizes = new Dictionary<int, long>();
            // Ends when nothing is queued and nothing is in flight, or when the state leaves
            // Downloading because of Abort or an error.
            while (this.IsDownloading && (0 < this.queue.Count || 0 < this.requests.Count)) {
                if (0 <= this.requests.FindIndex(isFinal)) {
                    List<HttpRequest> finished = this.requests.FindAll(isFinal);
                    finished.ForEach(req => {
                        try {
                            OnDownload(req);
                        } catch (System.Exception e) {
                            req.Dispose();
                            this.exceptions.Add(e);
                        }
                    });
                    // Finished requests are removed after processing, so each one is handled
                    // exactly once.
                    this.requests.RemoveAll(finished.Contains);

                    // The first error stops the whole download; the remaining queued and in-flight
                    // requests are disposed after the loop.
                    if (0 < this.exceptions.Count) {
                        this.State = States.Error;
                        break;
                    }
                }

                // Progress
                foreach (var req in this.requests) {
                    // Keyed by the bundle's hash, so a finished request's last byte count stays in
                    // the sum after it leaves the list. With one bundle finished at 2 MB and one
                    // in flight at 1 MB, the sum is 3 MB.
                    downloadedSizes[req.Tag.GetHashCode()] = req.TotalRead;
                }
                int downloadedSize = 0;
                foreach (int size in downloadedSizes.Values) {
                    downloadedSize += size;
                }
                // Converts bytes to megabytes: 5,242,880 bytes becomes 5.00.
                float downloaded = downloadedSize / 1024f / 1024f;
                float total = this.totalSize / 1024f / 1024f;

                if (SceneTitle.Instance != null) {
                    // Avoids dividing by zero when the reported total size is 0.
                    if (total == 0) {
                        total = .01f;
                    }
                    // Large downloads show megabytes and a percentage: 3 of 12 MB shows
                    // "3.00/12.00MB (25%)". Smaller ones map progress into the range 3 to 6, so
                    // halfway gives 4.5.
                    if (this.totalSize > SceneTitle.NO_DOWNLOAD_SIZE_ALERT_THRESHOLD) {
                        SceneTitle.Instance.SetSubText(string.Format("{0:0.00}/{1:0.00}MB ({2}%)", downloaded, total, Mathf.FloorToInt((downloaded / total) * 100f)));
                        SceneTitle.Instance.SetProgressBar(downloaded / total);
                    } else {
                        SceneTitle.Instance.SetProgressValue(3.0f * (downloaded / total) + 3.0f);
                    }
                }

                // Download
                while (this.requests.Count < this.MaxConcurrentDownload && 0 < this.queue.Count) {
                    var assetBundle = this.queue.Dequeue();
                    this.downloading.Add(assetBundle);
                    var url = getAssetBundleUrlPath(assetDownloadUrlBase, assetBundle.GetOSType(false), assetBundle.FileName);
                    UnityEngine.Debug.Log("[AssetBundleDownloader] " + url);

                    var req = HttpRequestFactory.Open("GET", url, null);
                    req.Timeout = 20000;
                    req.Tag = assetBundle;
                    req.DecompressGZip = true;
                    req.DownloadTo(assetBundle.FullPath);
                    this.requests.Add(req);
                    SingletonMonoBehaviour<AssetBundleManager>.Instance.InputLatestAssetBundle(assetBundle);
                    PlayerPrefs.SetInt(assetBundle.GetSaveName(), assetBundle.version);
                }

                // Waits a frame only while requests are in flight; once nothing is queued or
                // running, the loop ends without yielding.
                if (0 < this.requests.Count) {
                    yield return null;
                }
            }



            // Clears the progress text whatever the outcome.
            if (SceneTitle.Instance != null) {
                SceneTitle.Instance.SetSubText(string.Empty);
            }

            this.queue.Clear();
            this.requests.ForEach(req => {
                req.Dispose();
            });
            this.requests.Clear();

            // Error or Aborted is kept; only a run that reached the end becomes Complete.
            if (this.IsDownloading) {
                this.State = States.Complete;
            }
        }


        public static string getAssetBundleUrlPath(string urlRoot, string osType, string filename) {
            // For example, root "root", OS type "iOS" and file "a" give "root/iOS/a.gz".
            var path = urlRoot + "/" + osType + "/" + filename + ".gz";
            return path;
        }

    }
}
