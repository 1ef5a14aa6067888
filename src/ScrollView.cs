/*
 * Fills the main menu's scroll content with locale items and switches its status screens.
 * displayLocaleList instantiates one item from the prefab per LocaleData, optionally after
 * clearing the content, and hands each item this view and the four controllers before asking it to
 * draw itself. The other methods only turn single screen objects on or off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Data;

/// <summary>
/// The locale list on the main menu: one LocaleItemView per locale under content, and the loading,
/// not-found, nothing and loading-more screens.
/// </summary>
public class ScrollView : MonoBehaviour
{
    public RectTransform content;
    public ScrollRect scrollRect;
    public GameObject localeItemViewPrefab;

    public GameObject loadingScreen;
    public GameObject notFoundScreen;
    public GameObject nothingScreen;
    public GameObject loadingMoreImage;

    // Handed to each item, since a prefab cannot hold scene references.
    public GameDataController gameDataController;
    public DownloadController downloadController;
    public SubmissionController submissionController;
    public MainMenuController mainMenuController;

    public bool isLoadingMore;

    /// <summary>
    /// rebuild clears the list first; otherwise the items are appended.
    /// </summary>
    public void displayLocaleList(List<LocaleData> localeList, bool rebuild)
    {
        if (rebuild)
        {
            // Counting down keeps the indices of the children still to visit valid, whether or not
            // Destroy detaches each child at once.
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                Destroy(content.GetChild(i).gameObject);
            }
        }

        // With an empty list and rebuild set, the content just ends up empty; this method does not
        // show the nothing screen itself.
        for (int i = 0; i < localeList.Count; i++)
        {
            GameObject item = Instantiate(localeItemViewPrefab);
            item.transform.SetParent(content);
            LocaleItemView localeItemView = item.GetComponent<LocaleItemView>();
            localeItemView.localeData = localeList[i];
            localeItemView.scrollView = this;
            localeItemView.gameDataController = gameDataController;
            localeItemView.downloadController = downloadController;
            localeItemView.submissionController = submissionController;
            localeItemView.mainMenuController = mainMenuController;
            // Called only after localeData and every reference are assigned, so the item can draw
            // from them.
            localeItemView.refreshDisplay();
        }
    }

    public void showLoading()
    {
        loadingScreen.SetActive(true);
    }

    public void hideLoading()
    {
        // Also hides the loading-more image, so one call ends either a first load or a load-more.
        loadingScreen.SetActive(false);
        loadingMoreImage.SetActive(false);
    }

    public void showNotFoundScreen()
    {
        notFoundScreen.SetActive(true);
    }

    public void hideNotFoundScreen()
    {
        notFoundScreen.SetActive(false);
    }

    public void showNothingScreen()
    {
        nothingScreen.SetActive(true);
    }

    public void hideNothingScreen()
    {
        nothingScreen.SetActive(false);
    }

    public void showLoadingMoreImageAtBottom()
    {
        loadingMoreImage.SetActive(true);
    }
}
