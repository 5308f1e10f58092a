/*
 * Drives an in-scene power monitor display. Each frame, Update writes the date, then decides from
 * two PowerSource components and the visible panels whether the first page should open. ShowMenu
 * applies that decision and recounts open DC modules and live AC lines. The button handlers switch
 * panels and step through pages using the indices i, a and b. They clear isPage, but Update
 * recomputes isOpen and isPage on the next frame. Battery text is built from the lines of a
 * BatteryLine through PowerDC. The file also declares two small data holders, LocalData and
 * camConnection.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//data交互使用
public class LocalData
{
    /// <summary>
    /// Holds a counter, per-scene DevicesDataVo entries, the LansDataVo and the WorldMapData in one
    /// object; every collection starts non-null.
    /// </summary>
    public int dataNum;
    public List<DevicesDataVo> listSceneData = new List<DevicesDataVo>();
    public LansDataVo listLans = new LansDataVo();
    public WorldMapData mapdata = new WorldMapData();
}

//交互使用
[Serializable]
public class camConnection
{
    /// <summary>
    /// Keeps a serial in camSN and its connection state as a string rather than a bool.
    /// </summary>
    public string camSN;
    public string camIsConnect;
}

public class monitorView : MonoBehaviour
{
    /// <summary>
    /// Element 0 must exist; its first child's Text receives the date every frame.
    /// </summary>
    public List<Transform> monitorPannel;
    /// <summary>
    /// Each entry needs a PlugView on the same object; GetdcA counts the entries that are open and
    /// plugged in.
    /// </summary>
    public List<PowerDCP> dcisOpen = new List<PowerDCP>();
    /// <summary>
    /// Each entry needs a PlugView, and its parent needs a lightAC, for FindPlugInAC.
    /// </summary>
    public List<Transform> acLine = new List<Transform>();
    /// <summary>
    /// Index of the visible page among the children of this transform's first child, from 0 to 5.
    /// ShowMenu resets it to 0 whenever isOpen is false.
    /// </summary>
    public int i;
    /// <summary>
    /// Page index for the output pages passed to the OutPut paging handlers, from 0 to 1.
    /// </summary>
    public int a;
    /// <summary>
    /// Page index for the module pages passed to the module paging handlers, from 0 to 1.
    /// </summary>
    public int b;
    public Transform mainMenu;
    public Transform firstPage;
    public Transform systemOnInformation;
    public Transform outPutInformation;
    public Transform moduleInformation;
    public Transform currWarning;
    public Transform oldWarning;
    public Transform FirstPageButton;
    public Transform outPutPageButton;
    public Transform modulePageButton;
    public Transform openPowerSource;
    public Transform openUPS;
    public Transform battery;
    public Transform batteryVoltage;
    public bool isEnter;
    public bool isPage = false;
    public bool isOpen;
    public float deviceDCAmount;
    public Transform powerA;
    public Transform powerCabinet;
    /// <summary>
    /// The number of open, plugged-in DC modules found by GetdcA this frame.
    /// </summary>
    public int dcele = 0;
    /// <summary>
    /// The number of AC lines found by FindPlugInAC that are plugged in with their lightAC open.
    /// </summary>
    public int acele = 0;
    public Transform oldWarnBtn;
    /// <summary>
    /// Cached by CheckBatteryAmount from the BatteryLine line count; batteryAmount reads it to
    /// choose how many voltages to show.
    /// </summary>
    int batteryCount;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Month and day are not zero-padded, so single-digit values show as one character.
        monitorPannel[0].GetChild(0).GetComponent<Text>().text = DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day;

        // The display counts as powered when the power source is on in either its open or its DC
        // state, or when the UPS is open.
        if (openPowerSource.GetComponent<PowerSource>().isOpen || openPowerSource.GetComponent<PowerSource>().isDc || openUPS.GetComponent<PowerSource>().isOpen)
        {
            // While the main menu or the system-on panel is showing, the first page is not forced
            // open, so isOpen and isPage are both false for this frame.
            if (!mainMenu.gameObject.activeInHierarchy && !systemOnInformation.gameObject.activeInHierarchy)
            {
                isOpen = true;
                isPage = true;
            }
            else
            {
                isOpen = false;
                isPage = false;
            }
        }
        else
        {
            isOpen = false;
            isPage = false;
        }

        // Runs every frame, so any isPage value set by a button handler lasts only until the next
        // frame.
        ShowMenu();
    }

    public void ShowMenu()
    {
        // In Update, isOpen and isPage are always set together, so from there the first page opens
        // exactly when isOpen is true.
        if (isOpen)
        {
            if (isPage)
            {
                firstPage.gameObject.SetActive(true);
                CheckBatteryAmount();
            }
        }
        else if (!isOpen)
        {
            // Resets the battery page index and hides first-page children 1 to 5, so paging
            // restarts from the first page when the display reopens.
            i = 0;
            firstPage.GetChild(1).gameObject.SetActive(false);
            firstPage.GetChild(2).gameObject.SetActive(false);
            firstPage.GetChild(3).gameObject.SetActive(false);
            firstPage.GetChild(4).gameObject.SetActive(false);
            firstPage.GetChild(5).gameObject.SetActive(false);

            // Only openPowerSource is checked here. A display kept powered by the UPS alone still
            // has all its panels hidden.
            if (!openPowerSource.GetComponent<PowerSource>().isOpen && !openPowerSource.GetComponent<PowerSource>().isDc)
            {
                firstPage.gameObject.SetActive(false);
                systemOnInformation.gameObject.SetActive(false);
                outPutInformation.gameObject.SetActive(false);
                moduleInformation.gameObject.SetActive(false);
                oldWarning.gameObject.SetActive(false);
                currWarning.gameObject.SetActive(false);
                mainMenu.gameObject.SetActive(false);
            }
            dcele = 0;
            acele = 0;
        }
        // GetdcA and FindPlugInAC run on every call, whether or not the display is open, so the
        // current and AC counts stay up to date.
        GetdcA();
        FindPlugInAC();
    }

    /// <summary>
    /// First refreshes the battery text, then steps forward one page. At index 5 it stops. For
    /// example, at i = 2 it hides child 2, shows child 3 and sets i to 3.
    /// </summary>
    public void NextBatteryPage()
    {
        isPage = false;
        batteryAmount();
        if (i <= 5)
        {
            if (i == 5)
            {
                return;
            }
            else
            {
                this.transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
                this.transform.GetChild(0).GetChild(i + 1).gameObject.SetActive(true);
                i++;
            }
        }
    }
    /// <summary>
    /// Mirror of NextBatteryPage: at i = 0 it does nothing; otherwise it shows child i - 1, hides
    /// child i and decrements i.
    /// </summary>
    public void PreBatteryPage()
    {
        isPage = false;
        batteryAmount();
        if (i >= 0)
        {
            if (i == 0)
            {
                return;
            }
            else
            {
                this.transform.GetChild(0).GetChild(i - 1).gameObject.SetActive(true);
                this.transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
                i--;
            }
        }
    }
    /// <summary>
    /// Steps the module pages of Menu back from page 1 to page 0; the index b persists across calls
    /// and is not reset by ShowMenu.
    /// </summary>
    public void PreBatteryModuleInformation(Transform Menu)
    {
        isPage = false;
        if (b >= 0)
        {
            if (b == 0)
            {
                return;
            }
            else
            {
                Menu.transform.GetChild(b - 1).gameObject.SetActive(true);
                Menu.transform.GetChild(b).gameObject.SetActive(false);
                b--;
            }
        }
    }
    /// <summary>
    /// Moves the module pages of Menu from page 0 to page 1, so Menu needs at least two children.
    /// </summary>
    public void NextBatteryModulePage(Transform Menu)
    {
        isPage = false;
        if (b <= 1)
        {
            if (b == 1)
            {
                return;
            }
            else
            {
                Menu.transform.GetChild(b).gameObject.SetActive(false);
                Menu.transform.GetChild(b + 1).gameObject.SetActive(true);
                b++;
            }
        }
    }
    /// <summary>
    /// Steps the output pages of Menu back from page 1 to page 0, using the shared index a.
    /// </summary>
    public void PreBatteryOutPutInformation(Transform Menu)
    {
        isPage = false;
        if (a >= 0)
        {
            if (a == 0)
            {
                return;
            }
            else
            {
                Menu.transform.GetChild(a - 1).gameObject.SetActive(true);
                Menu.transform.GetChild(a).gameObject.SetActive(false);
                a--;
            }
        }
    }
    /// <summary>
    /// Moves the output pages of Menu from page 0 to page 1; at a = 1 it does nothing.
    /// </summary>
    public void NextBatteryOutPutPage(Transform Menu)
    {
        isPage = false;
        if (a <= 1)
        {
            if (a == 1)
            {
                return;
            }
            else
            {
                Menu.transform.GetChild(a).gameObject.SetActive(false);
                Menu.transform.GetChild(a + 1).gameObject.SetActive(true);
                a++;
            }
        }
    }
    /// <summary>
    /// Text child 1 shows batteries 1 and 2, and text child 2 shows batteries 3 and 4. For a count
    /// N from 1 to 4, it calls CheckBattery on the first N lines and then shows their voltages from
    /// GetVol; the remaining slots show 0V. A count above 4 matches no branch and leaves the text
    /// unchanged. The count is the one cached by the last CheckBatteryAmount call.
    /// </summary>
    public void batteryAmount()
    {
        if (batteryCount == 0)
        {
            firstPage.GetChild(1).GetComponent<Text>().text = "\n" + "电池1：        0V" + "\n\n" + "剩余：        " + "\n\n" + "电池2：        0V" + "\n\n" + "剩余：       ";
            firstPage.GetChild(2).GetComponent<Text>().text = "\n" + "电池3：        0V" + "\n\n" + "剩余：        " + "\n\n" + "电池4：        0V" + "\n\n" + "剩余：        ";
        }
        if (batteryCount == 1)
        {
            batteryVoltage.GetComponent<PowerDC>().CheckBattery(battery.GetComponent<BatteryLine>().line[0].tranPower.GetComponent<PlugView>());
            firstPage.GetChild(1).GetComponent<Text>().text = "\n" + "电池1：          " + batteryVoltage.GetComponent<PowerDC>().GetVol(battery.GetComponent<BatteryLine>().line[0].tranPower) + "V" + "\n\n" + "剩余：        " + "\n\n" + "电池2：        0V" + "\n\n" + "剩余：       ";
            firstPage.GetChild(2).GetComponent<Text>().text = "\n" + "电池3：        0V" + "\n\n" + "剩余：        " + "\n\n" + "电池4：        0V" + "\n\n" + "剩余：       ";
        }
        else if (batteryCount == 2)
        {
            batteryVoltage.GetComponent<PowerDC>().CheckBattery(battery.GetComponent<BatteryLine>().line[0].tranPower.GetComponent<PlugView>());
            batteryVoltage.GetComponent<PowerDC>().CheckBattery(battery.GetComponent<BatteryLine>().line[1].tranPower.GetComponent<PlugView>());
            firstPage.GetChild(1).GetComponent<Text>().text = "\n" + "电池1：         " + batteryVoltage.GetComponent<PowerDC>().GetVol(battery.GetComponent<BatteryLine>().line[0].tranPower) + "V" + "\n\n" + "剩余：        "
                + "\n\n" + "电池2：          " + batteryVoltage.GetComponent<PowerDC>().GetVol(battery.GetComponent<BatteryLine>().line[1].tranPower) + "V" + "\n\n" + "剩余：       ";
            firstPage.GetChild(2).GetComponent<Text>().text = "\n" + "电池3：        0V" + "\n\n" + "剩余：        " + "\n\n" + "电池4：        0V" + "\n\n" + "剩余：       ";
        }
        else if (batteryCount == 3)
        {
            batteryVoltage.GetComponent<PowerDC>().CheckBattery(battery.GetComponent<BatteryLine>().line[0].tranPower.GetComponent<PlugView>());
            batteryVoltage.GetComponent<PowerDC>().CheckBattery(battery.GetComponent<BatteryLine>().line[1].tranPower.GetComponent<PlugView>());
            batteryVoltage.GetComponent<PowerDC>().CheckBattery(battery.GetComponent<BatteryLine>().line[2].tranPower.GetComponent<PlugView>());
            firstPage.GetChild(1).GetComponent<Text>().text = "\n" + "电池1：         " + batteryVoltage.GetComponent<PowerDC>().GetVol(battery.GetComponent<BatteryLine>().line[0].tranPower) + "V" + "\n\n" + "剩余：        "
                + "\n\n" + "电池2：          " + batteryVoltage.GetComponent<PowerDC>().GetVol(battery.GetComponent<BatteryLine>().line[1].tranPower) + "V" + "\n\n" + "剩余：       ";
            firstPage.GetChild(2).GetComponent<Text>().text = "\n" + "电池3：         " + batteryVoltage.GetComponent<PowerDC>().GetVol(battery.GetComponent<BatteryLine>().line[2].tranPower) + "V" + "\n\n" + "剩余：        "
                + "\n\n" + "电池4：        0V" + "\n\n" + "剩余：       ";
        }
        else if (batteryCount == 4)
        {
            batteryVoltage.GetComponent<PowerDC>().CheckBattery(battery.GetComponent<BatteryLine>().line[0].tranPower.GetComponent<PlugView>());
            batteryVoltage.GetComponent<PowerDC>().CheckBattery(battery.GetComponent<BatteryLine>().line[1].tranPower.GetComponent<PlugView>());
            batteryVoltage.GetComponent<PowerDC>().CheckBattery(battery.GetComponent<BatteryLine>().line[2].tranPower.GetComponent<PlugView>());
            batteryVoltage.GetComponent<PowerDC>().CheckBattery(battery.GetComponent<BatteryLine>().line[3].tranPower.GetComponent<PlugView>());
            firstPage.GetChild(1).GetComponent<Text>().text = "\n" + "电池1：         " + batteryVoltage.GetComponent<PowerDC>().GetVol(battery.GetComponent<BatteryLine>().line[0].tranPower) + "V" + "\n\n" + "剩余：        "
                + "\n\n" + "电池2：          " + batteryVoltage.GetComponent<PowerDC>().GetVol(battery.GetComponent<BatteryLine>().line[1].tranPower) + "V" + "\n\n" + "剩余：       ";
            firstPage.GetChild(2).GetComponent<Text>().text = "\n" + "电池3：         " + batteryVoltage.GetComponent<PowerDC>().GetVol(battery.GetComponent<BatteryLine>().line[2].tranPower) + "V" + "\n\n" + "剩余：        "
                + "\n\n" + "电池4：         " + batteryVoltage.GetComponent<PowerDC>().GetVol(battery.GetComponent<BatteryLine>().line[3].tranPower) + "V" + "\n\n" + "剩余：       ";
        }
    }

    /// <summary>
    /// Acts only while the first page is visible. It shows the main menu and hides the page
    /// container and every information panel.
    /// </summary>
    public void OpenMainMenu()
    {
        if (firstPage.gameObject.activeInHierarchy)
        {
            isPage = false;
            mainMenu.gameObject.SetActive(true);
            this.transform.GetChild(0).gameObject.SetActive(false);
            outPutInformation.gameObject.SetActive(false);
            moduleInformation.gameObject.SetActive(false);
            currWarning.gameObject.SetActive(false);
            oldWarning.gameObject.SetActive(false);
            systemOnInformation.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Acts only while the first page is hidden. It restores the first page with its buttons, shows
    /// the page container with page 0, and hides the menu and every information panel. The index i
    /// is not changed here.
    /// </summary>
    public void EscPage()
    {
        if (!firstPage.gameObject.activeInHierarchy)
        {
            isPage = false;
            firstPage.gameObject.SetActive(true);
            FirstPageButton.gameObject.SetActive(true);
            FirstPageButton.GetChild(0).gameObject.SetActive(true);
            FirstPageButton.GetChild(1).gameObject.SetActive(true);
            FirstPageButton.gameObject.SetActive(true);
            firstPage.GetChild(0).gameObject.SetActive(true);
            outPutPageButton.gameObject.SetActive(false);
            modulePageButton.gameObject.SetActive(false);
            this.transform.GetChild(0).gameObject.SetActive(true);
            this.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            mainMenu.gameObject.SetActive(false);
            systemOnInformation.gameObject.SetActive(false);
            outPutInformation.gameObject.SetActive(false);
            moduleInformation.gameObject.SetActive(false);
            currWarning.gameObject.SetActive(false);
            oldWarning.gameObject.SetActive(false);
        }
    }
    public void SystemOn()
    {
        isPage = false;
        systemOnInformation.gameObject.SetActive(true);
        mainMenu.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shows the output panel and swaps in the output page buttons in place of the first-page and
    /// module buttons.
    /// </summary>
    public void OutPut()
    {
        isPage = false;
        outPutInformation.gameObject.SetActive(true);
        firstPage.GetChild(0).gameObject.SetActive(false);
        mainMenu.gameObject.SetActive(false);
        FirstPageButton.gameObject.SetActive(false);
        outPutPageButton.gameObject.SetActive(true);
        modulePageButton.gameObject.SetActive(false);

    }
    /// <summary>
    /// Copies the current total shown in powerA into the module panel. The copy is taken once, when
    /// the panel opens, so it does not follow later changes made by GetdcA.
    /// </summary>
    public void Module()
    {
        isPage = false;
        firstPage.GetChild(0).gameObject.SetActive(false);
        moduleInformation.gameObject.SetActive(true);
        moduleInformation.GetChild(0).GetChild(0).GetComponent<Text>().text = powerA.GetComponent<Text>().text;
        systemOnInformation.gameObject.SetActive(false);
        FirstPageButton.gameObject.SetActive(false);
        outPutPageButton.gameObject.SetActive(false);
        modulePageButton.gameObject.SetActive(true);
    }
    public void CurrWarning()
    {
        isPage = false;
        currWarning.gameObject.SetActive(true);
        modulePageButton.gameObject.SetActive(false);
        FirstPageButton.gameObject.SetActive(false);
        firstPage.GetChild(0).gameObject.SetActive(false);
        systemOnInformation.gameObject.SetActive(false);
    }
    /// <summary>
    /// The ShowHistoryWarning component on oldWarning must exist, since its buttons are rebuilt
    /// each time this panel opens.
    /// </summary>
    public void OldWarn()
    {
        isPage = false;
        oldWarnBtn.gameObject.SetActive(true);
        oldWarning.gameObject.SetActive(true);
        oldWarning.GetComponent<ShowHistoryWarning>().ShowAllButton();
        firstPage.GetChild(0).gameObject.SetActive(false);
        systemOnInformation.gameObject.SetActive(false);
    }
    /// <summary>
    /// Only caches the line count; the voltages are read later, when batteryAmount runs.
    /// </summary>
    public void CheckBatteryAmount()
    {
        isPage = false;
        batteryCount = battery.GetComponent<BatteryLine>().line.Count;

    }
    /// <summary>
    /// dcele ends as the count of entries that are open and plugged in, or 0 when there are none.
    /// The text is that count times 200 divided by 48, shown with two decimals. For example, 3
    /// modules give 600 / 48 = 12.50A, and 0 modules give 0.00A.
    /// </summary>
    public void GetdcA()
    {
        int ele = 0;
        dcele = 0;
        for (int i = 0; i < dcisOpen.Count; i++)
        {
            if (dcisOpen[i].isOpen && dcisOpen[i].GetComponent<PlugView>().plugIn)
            {
                ele ++;
                dcele = ele;
            }
        }
        powerA.GetComponent<Text>().text = ((dcele * 200) / 48f).ToString("f2") + "A";
    }
    /// <summary>
    /// Counts the AC lines whose PlugView is plugged in and whose parent lightAC is open, storing
    /// the result in acele; the count starts again from 0 on every call.
    /// </summary>
    void FindPlugInAC()
    {
        int ele = 0;
        acele = 0;
        for (int i = 0; i < acLine.Count; i++)
        {
            if (acLine[i].GetComponent<PlugView>().plugIn && acLine[i].parent.GetComponent<lightAC>().isOpen)
            {
                ele ++;
                acele = ele;
            }
        }
    }

}
