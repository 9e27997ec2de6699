/*
 * Totals the download size of a list of bundles by sending one HEAD request per bundle, strictly
 * one after another, and adding up each reported response length. The requests share a queue and a
 * running total, and each finished request starts the next. The callback receives the total after
 * the last request, or -1 when the list is empty or any request fails or times out.
 */
using UnityEngine;
using System.Collections;
using Valvador.Http;
using Valvador.Resource;
using System.Collections.Generic;
using Valvador;
using System;

using NAssetBundle = BlackSurvival.Model.AssetBundle;

public class AssetBundleSizeChecker
{
    long totalDownloadSize;
    Action<long> callback;

    Queue<HttpRequest> requestSizeQueue;

    public AssetBundleSizeChecker ()
    {
        totalDownloadSize = 0;
        callback = null;

        requestSizeQueue = null;
    }

    public void RequestTotalSize (string assetDownloadUrlBase, List<NAssetBundle> latestAssetBundles, Action<long> callback)
    {
        this.callback = callback;

        // Each call replaces the queue and resets the total, so one checker runs one size check at
        // a time.
        requestSizeQueue = new Queue<HttpRequest> ();

        totalDownloadSize = 0;

        foreach (NAssetBundle assetBundle in latestAssetBundles) {
            string url = AssetBundleDownloader.getAssetBundleUrlPath (assetDownloadUrlBase,
                             assetBundle.GetOSType (false), assetBundle.FileName);
            HttpRequest request = HttpRequestFactory.Open ("HEAD", url);
            request.Timeout = 20000;
            // Each request carries its bundle record as Tag and reports back through
            // OnStateChange.
            request.Tag = assetBundle;
            request.OnStateChange += OnStateChange;
            requestSizeQueue.Enqueue (request);
        }

        // Only the first request is sent here; OnStateChange sends the rest.
        if (requestSizeQueue.Count > 0) {
            HttpRequest request = requestSizeQueue.Dequeue ();
            request.Send ();
        } else {
            callback (-1); // failed
        }
    }

    void OnStateChange (HttpRequest sender)
    {
        switch (sender.State) {
        case HttpRequestStates.Done:

            // Example: lengths of 1000 and 2500 give a callback of 3500 after the second request.
            totalDownloadSize += sender.ExpectedResponseLength;
            if (requestSizeQueue.Count > 0) {
                HttpRequest request = requestSizeQueue.Dequeue ();
                request.Send ();
            } else {
                callback (totalDownloadSize);
            }
            break;

        case HttpRequestStates.Error:
        case HttpRequestStates.TimedOut:

            // Requests still queued are dropped unsent, so one failure ends the whole run with -1.
            requestSizeQueue.Clear ();
            totalDownloadSize = 0;
            callback (-1); // failed

            break;
        }
    }
}
