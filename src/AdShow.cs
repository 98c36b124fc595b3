/*
 * Plays a rewarded video ad through Unity Ads and routes the outcome to callbacks the caller
 * supplies. ShowAd stores the four callbacks in static fields, then shows the "rewardedVideo"
 * placement only if it is ready, with HandleShowResult as the result callback. When the result
 * arrives, HandleShowResult runs the callback that matches Finished, Skipped or Failed, then
 * onContinue in every case. Because the callbacks are static, a second ShowAd before the first
 * result replaces them all.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdShow : MonoBehaviour {
    /// <summary>
    /// Shared between ShowAd, which writes them, and HandleShowResult, which reads them later when
    /// Unity Ads reports back.
    /// </summary>
    private static System.Action _handleFinished;
    private static System.Action _handleSkipped;
    private static System.Action _handleFailed;
    private static System.Action _onContinue;

    private static bool enableTestMode = false;

    private void Awake()
    {
    }
   
    // Use this for initialization
    void Start () {
    }
    
    public static void ShowAd(System.Action handleFinished, System.Action handleSkipped, System.Action handleFailed, System.Action onContinue)
    {
        // Stored before the readiness check, so these fields hold the new callbacks even when no
        // ad is shown.
        _handleFinished = handleFinished;
        _handleSkipped = handleSkipped;
        _handleFailed = handleFailed;
        _onContinue = onContinue;

        // When the placement is not ready, nothing runs at all, not even onContinue, so a caller
        // waiting on onContinue gets no call.
        if (Advertisement.IsReady("rewardedVideo") == true)
        {
            Debug.Log("Showing ad now...");
            ShowOptions showOption = new ShowOptions();
            showOption.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", showOption);
        }
        else
        {
            // do nothing.
        }
    }

    /// <summary>
    /// Handles the show result.
    /// 广告视频播放完成后，回调逻辑
    /// </summary>
    /// <param name="result">Result.</param>
    static void HandleShowResult(ShowResult result)
    {
        // A result outside these three cases goes straight to onContinue.
        switch (result)
        {
            //The ad was finished
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                if (!ReferenceEquals(_handleFinished, null))
                {
                    _handleFinished();
                }
                break;
            //The ad was skipped before reaching the end
            case ShowResult.Skipped:
                Debug.LogWarning("The ad was skipped before reaching the end.");
                if (!ReferenceEquals(_handleSkipped, null))
                {
                    _handleSkipped();
                }
                break;
            //The ad failed to be shown
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                if (!ReferenceEquals(_handleFailed, null))
                {
                    _handleFailed();
                }
                break;
        }

        // Runs after the outcome-specific callback, whatever the result was.
        if (!ReferenceEquals(_onContinue, null))
        {
            _onContinue();
        }
    }
    
}
