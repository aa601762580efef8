/*
 * Drives the instructions overlay. It opens the overlay on the first of three pages, switches
 * pages from toggle callbacks, and after closing, reveals the exit button one second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class PnlInstructionsEvents : MonoBehaviour {

    public GameObject pnlInstructions;
    public GameObject btnInstructions;
    public GameObject[] pnls;

    public Toggle tgl0;
    public GameObject btnSalir;

	// Use this for initialization
	void Awake () {
		
	}

    public void btnInstructions_click()
    {
        pnlInstructions.SetActive(true);

        // Always reopens on the first page, and turns the first toggle on to match.
        selectPanel(0);
        btnInstructions.SetActive(false);

        tgl0.isOn = true;
    }

    public void btnLanding_click()
    {
        Application.OpenURL("http://www.studio.example/zombieinfection.html");
    }

    public void btnCloseInstructions_click()
    {
        pnlInstructions.SetActive(false);
        btnInstructions.SetActive(true);
        // Invoke looks the method up by name, so renaming ShowBtnClose breaks this call silently.
        Invoke("ShowBtnClose", 1);
    }

   private void ShowBtnClose()
    {
        btnSalir.SetActive(true);
    }

    public void chk_pnl1(bool val)
    {
        if (val)
        {
            selectPanel(0);
        }
    }

    public void chk_pnl2(bool val)
    {
        if (val)
        {
            selectPanel(1);
        }
    }

    public void chk_pnl3(bool val)
    {
        if (val)
        {
            selectPanel(2);
        }
    }

    /// <summary>
    /// Shows exactly one of the first three panels, so pnls needs at least three entries; any other
    /// index hides all three.
    /// </summary>
    void selectPanel(int i)
    {
        pnls[0].SetActive(i == 0);
        pnls[1].SetActive(i == 1);
        pnls[2].SetActive(i == 2);
    }
}
