/*
 * Shows a status dialog through the dialog manager, closes it three seconds later, then opens one-
 * and two-button dialogs twice over. This waits until MasterObject.initialized is true. Each
 * button callback only writes a debug log line naming the button.
 */
using UnityEngine;
using System.Collections;

public class DialogTester : MonoBehaviour {

    // Use this for initialization
    void Start () {
        StartCoroutine(TestDialogs());
    }

    IEnumerator TestDialogs()
    {
        // Yielding 0 waits one frame per check, so the dialog calls below run only after
        // MasterObject.initialized turns true.
        while (MasterObject.initialized == false)
        {
            yield return 0;
        }

        int statusID = DialogManager.instance.DoStatusDialog("Status test");

        yield return new WaitForSeconds(3);

        DialogManager.instance.CloseDialog(statusID);

        // Two passes make eight dialog requests, mixing default and custom button labels.
        for (int nInteration = 0; nInteration < 2; ++nInteration)
        {
            DialogManager.instance.DoOneButtonDialog("Solo one button", "One", OneButtonOk);
            DialogManager.instance.DoOneButtonDialog("Custom one button", "One", OneButtonOk, "OKAAY");
            DialogManager.instance.DoTwoButtonDialog("two button", "two", TwoButtonOk);
            DialogManager.instance.DoTwoButtonDialog("two button", "two", TwoButtonOk, "OKK", TwoButtonCancel, "NOOO");
        }
    }

    void OneButtonOk(MUIElement element)
    {
        GeneratedPlugin.DebugLog("OneButtonOk");
    }

    void TwoButtonOk(MUIElement element)
    {
        GeneratedPlugin.DebugLog("TwoButtonOk");
    }

    void TwoButtonCancel(MUIElement element)
    {
        GeneratedPlugin.DebugLog("TwoButtonCancel");
    }
}
