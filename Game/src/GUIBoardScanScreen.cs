/*
 * Runs the camera board-scanning screen in one of two modes. In the first it checks that the
 * scanned board is the one GUIBoardPurchaseScreen is selling. In the second, set by
 * EnableGoldScanner, it accepts any scannable board and stores its name in
 * GUICurrencyStoreScreen.scannedBoardId. Enabling the screen starts the scanner and disabling it
 * stops it; ToggleScanner removes the skybox while scanning and restores it and the main camera
 * afterwards. Stopping also clears gold mode, so EnableGoldScanner must be called again before
 * each gold scan.
 */
using System.Collections;
using UnityEngine;

public class GUIBoardScanScreen : GUIScreenBase
{
    public GameObject screen_scanning;

    public GameObject screen_scanningForDeck;

    public GameObject screen_badMatch;

    public GameObject screen_goodMatch;

    public GameObject screen_info;

    public BitmapTextRenderer text_badMatch;

    public MUIButton button_info;

    public MUIButton button_closeinfo;

    public MUIImage image_board;

    private Transform arCameraParent;

    private bool isScannerActive;

    /// <summary>
    /// Set by EnableGoldScanner and cleared whenever the scanner turns off.
    /// </summary>
    private bool isGoldScanner;

    private GameObject mainCamera;

    private Material skyboxMaterial;

    public static GUIBoardScanScreen instance => DisabledSingleton<GUIBoardScanScreen>.instance;

    private void Start()
    {
        button_info.SetClickCallback(InfoClicked);
        button_closeinfo.SetClickCallback(CloseInfoClicked);
    }

    private IEnumerator BoardFound()
    {
        screen_scanning.SetActive(value: false);
        screen_badMatch.SetActive(value: false);
        screen_goodMatch.SetActive(value: true);
        // The 2.5 second wait keeps the good-match panel on screen before the flow finishes.
        yield return new WaitForSeconds(2.5f);
        // isGoldScanner must be read before ToggleScanner(false), which resets it. In the reverse
        // order, a gold scan would also credit the board on the purchase screen.
        if (!isGoldScanner)
        {
            GUIBoardPurchaseScreen.instance.BoardScanned();
        }
        ToggleScanner(on: false);
        GUIManager.BackButtonClicked();
        ChallengeManager.instance.SetScore(1462937716, 1);
    }

    /// <summary>
    /// The camera recognised a board. Buying a board, it must be that board; scanning for gold, any
    /// board that can be scanned. A match starts BoardFound, anything else shows the bad match.
    /// </summary>
    public void FoundBoard(TargetFinder.TargetSearchResult result)
    {
        bool match;
        if (isGoldScanner)
        {
            match = false;
            // The loop checks every board entry without stopping at the first match. If no entry
            // table exists, match stays false.
            System.Collections.Generic.Dictionary<int, ManagedEntry> boards;
            if (JsonManager.ManagedEntriesDictionary.TryGetValue(typeof(EquippableEntry), out boards))
            {
                foreach (ManagedEntry entry in boards.Values)
                {
                    EquippableEntry board = (EquippableEntry)entry;
                    if (board.canScanWithCamera && board.scanMatchName == result.TargetName)
                        match = true;
                }
            }
            if (match)
                GUICurrencyStoreScreen.scannedBoardId = result.TargetName;
        }
        else
        {
            EquippableEntry board = GUIBoardPurchaseScreen.instance.boardEntry;
            // A missing board entry counts as no match.
            match = board != null && board.scanMatchName == result.TargetName;
        }

        if (match)
        {
            StartCoroutine(BoardFound());
        }
        else
        {
            screen_scanning.SetActive(value: false);
            screen_goodMatch.SetActive(value: false);
            screen_badMatch.SetActive(value: true);
        }
    }

    public void EnableGoldScanner()
    {
        isGoldScanner = true;
    }

    private void ToggleScanner(bool on)
    {
        // Calls with the unchanged state return early. A second call to turn on therefore can't
        // save the already-cleared null skybox over the real one.
        if (isScannerActive == on)
        {
            return;
        }
        isScannerActive = on;
        if (on)
        {
            skyboxMaterial = RenderSettings.skybox;
            RenderSettings.skybox = null;
            screen_info.SetActive(value: false);
            screen_scanning.SetActive(value: true);
            screen_badMatch.SetActive(value: false);
            screen_goodMatch.SetActive(value: false);
            // The deck panel and board image appear only when checking a specific board for
            // purchase.
            screen_scanningForDeck.SetActive(!isGoldScanner);
            if (!isGoldScanner && GUIBoardPurchaseScreen.instance.boardEntry != null)
            {
                image_board.SetImageTexture(AssetManager.GetAsset<MUITextureAsset>(GUIBoardPurchaseScreen.instance.boardEntry.icon));
            }
        }
        else
        {
            isGoldScanner = false;
            RenderSettings.skybox = skyboxMaterial;
            // Camera objects are restored only when they have been set.
            if (arCameraParent != null)
            {
                Object.Destroy(arCameraParent.gameObject);
            }
            if (mainCamera != null)
            {
                mainCamera.SetActive(value: true);
                mainCamera.GetComponent<Camera>().enabled = true;
            }
        }
    }

    public override void OnScreenEnabled(bool on)
    {
        // While scanning, everything on the persistent screen except the back button is hidden.
        GUIPersistentScreen.instance.ToggleEverythingButBack(!on);
        if (on)
        {
            ToggleScanner(on: true);
            if (isGoldScanner)
            {
                Analytics.Screen("Scan.Unlock");
            }
            else
            {
                Analytics.Screen("Scan.Gold");
            }
        }
        else
        {
            ToggleScanner(on: false);
        }
    }

    private void CloseInfoClicked(MUIElement elem)
    {
        screen_info.SetActive(value: false);
    }

    private void InfoClicked(MUIElement elem)
    {
        screen_info.SetActive(value: true);
    }
}
