/*
 * Throttles WWW downloads. Callers queue URLs as DownloadRequest components added to the manager's
 * own GameObject. Each Update destroys finished or canceled requests, counts those in progress,
 * and starts pending ones in list order until maxConcurrentDownloadingRequests run at once. The
 * request list and the instance reference are static, so AddDownloadRequest needs Awake to have
 * run first. A request reports through its callback when its coroutine ends, and the manager
 * removes it on the next frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownloadQueueManager : MonoBehaviour
{
    #region Singleton

    private static DownloadQueueManager This;

    #endregion

    #region Public

    public int maxConcurrentDownloadingRequests = 1;

    #endregion

    #region Private

    /// <summary>
    /// Static and shared, it holds requests in every state until Update or CancelAllRequests
    /// removes them.
    /// </summary>
    private static List<DownloadRequest> requests = new List<DownloadRequest>();

    #endregion

    #region Public

    public static void AddDownloadRequest(string url, Action<WWW> callback)
    {
        var request = This.gameObject.AddComponent<DownloadRequest>();
        if (request != null)
        {
            request.InitWithURL(url);
            request.onDownloadComplete = callback;
            requests.Add(request);
        }
    }

    public static void CancelAllRequests()
    {
        foreach (var request in requests)
        {
            request.CancelDownloading();
            GameObject.Destroy(request);
        }
        requests.Clear();
    }

    #endregion

    #region System

    private void Awake()
    {
        This = this;
    }

    private void Update()
    {
        var notActiveRequests = new List<DownloadRequest>();
        var activeRequestsCount = 0;
        foreach (var request in requests)
        {
            if (request.state == DownloadRequestState.FINISHED || request.state == DownloadRequestState.CANCELED)
            {
                notActiveRequests.Add(request);
            }
            else if (request.state == DownloadRequestState.IN_PROGRESS)
            {
                activeRequestsCount++;
            }
        }

        // Removal happens in this second pass because changing requests inside the first foreach
        // would throw.
        foreach (var request in notActiveRequests)
        {
            GameObject.Destroy(request);
            requests.Remove(request);
        }

        // Example: with a limit of 2 and one request in progress, the loop below starts only the
        // first pending request it meets and then stops.
        if (activeRequestsCount < This.maxConcurrentDownloadingRequests)
        {
            foreach (var request in requests)
            {
                if (request.state == DownloadRequestState.PENDING)
                {
                    request.StartDownloading();
                    activeRequestsCount++;

                    if (activeRequestsCount >= maxConcurrentDownloadingRequests)
                    {
                        break;
                    }
                }
            }
        }
    }

    #endregion

    #region Nested

    public enum DownloadRequestState
    {
        PENDING,
        IN_PROGRESS,
        FINISHED,
        CANCELED
    }

    public class DownloadRequest : MonoBehaviour
    {
        private Coroutine downloadCoroutine;

        public WWW wwwRequest;
        public string url;
        public DownloadRequestState state;

        public Action<WWW> onDownloadComplete;

        

        public void InitWithURL(string url)
        {
            this.url = url;
            state = DownloadRequestState.PENDING;
        }

        public void StartDownloading()
        {
            // An empty URL completes at once with a null WWW, so callbacks must handle null.
            if (!string.IsNullOrEmpty(url))
            {
                state = DownloadRequestState.IN_PROGRESS;
                downloadCoroutine = StartCoroutine(DownloadImageCoroutine(this));
            }
            else
            {
                state = DownloadRequestState.FINISHED;
                if (onDownloadComplete != null)
                    onDownloadComplete(null);
            }
        }

        public void CancelDownloading()
        {
            if (downloadCoroutine != null)
            {
                StopCoroutine(downloadCoroutine);
                downloadCoroutine = null;
            }

            state = DownloadRequestState.CANCELED;
            if (wwwRequest != null)
            {
                wwwRequest.Dispose();
                wwwRequest = null;
            }
        }

        IEnumerator DownloadImageCoroutine(DownloadRequest request)
        {
            request.wwwRequest = new WWW(request.url);

            yield return request.wwwRequest;

            request.state = DownloadRequestState.FINISHED;
            if (request.onDownloadComplete != null)
            {
                request.onDownloadComplete(request.wwwRequest);
            }
            // The WWW is disposed right after the callback returns, so callbacks must copy any
            // data they need before returning.
            request.wwwRequest.Dispose();
            request.wwwRequest = null;
        }
    }

    #endregion
}
