/*
 * Animates a localized loading label with one to five trailing dots, advancing once a second while
 * the screen is enabled.
 */
using UnityEngine;
using StringTable = CrossPromoStringTable;

public class GUIMapEntryMultiplayerLoadingPanel : GUIScreenBase {
    public BitmapTextRenderer loadingText;
    private int dot;
    private void UpdateLoadingText()
    {
        string text = Util.GetLocalizedString(StringTable.multiplayerLoading) + " ";
        this.dot++;
        // Cycles dot through 0 to 4, so five dots wrap back to one.
        if (this.dot > 4)
        {
            this.dot = 0;
        }
        switch (this.dot)
        {
            case 0:
                text += ".";
				break;
            case 1:
                text += "..";
				break;
            case 2:
                text += "...";
				break;
            case 3:
                text += "....";
				break;
            case 4:
                text += ".....";
				break;
            default:
				break;
        }
        this.loadingText.SetText(text);
    }
    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
            // Starting at -1 makes the immediate first update show a single dot.
            this.dot = -1;
            this.UpdateLoadingText();
            // CancelInvoke stops this repeat when the screen is disabled.
            this.InvokeRepeating("UpdateLoadingText", 1f, 1f);
            return;
        }
        this.CancelInvoke();
    }
}
