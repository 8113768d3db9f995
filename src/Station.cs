/*
 * Station state holding power and the rescue countdown, each paired with a radial sprite and a
 * label in the UI. Start registers the station object with GUIManager, fills power to its maximum
 * and sets up the hidden countdown pane. Each post-turn event clamps power into 0..MaxPower and
 * refreshes the power display. The Power setters leave the UI alone, while the countdown setter
 * refreshes its display.
 */
using System;
using UnityEngine;
using URLK;
using RL;

[Serializable]
public class StationEnergy
{
    public int value;
    public int maxValue;
    public UISprite radialUI;
    public UILabel labelUI;
}

[Serializable]
public class RescueCountdown
{
    public int value;
    public int maxValue;
    public UISprite radialUI;
    public UILabel labelUI;
    public UIWidget paneUI;
    public UITable baseTableUI;
}

public class Station : MonoBehaviour
{
    [SerializeField]
    private StationEnergy
        stationEnergy;

    public RescueCountdown RescueCountdown;

    [SerializeField]
    private int
        countdownToRescue = 150;

    public int CountdownToRescue
    {
        get { return countdownToRescue; }
        set
        {
            countdownToRescue = value;
            // maxValue is fixed at the starting countdown in Start, so 75 of 150 fills half the
            // dial.
            RescueCountdown.value = CountdownToRescue;
            RescueCountdown.radialUI.fillAmount = (float)RescueCountdown.value / (float)RescueCountdown.maxValue;
            RescueCountdown.labelUI.text = CountdownToRescue.ToString();
        }
    }

    public int Power
    {
        get { return stationEnergy.value; }
        set { stationEnergy.value = value; }
    }

    public int MaxPower
    {
        get { return stationEnergy.maxValue; }
        set { stationEnergy.maxValue = value; }
    }

    void Start()
    {
        Singleton<GUIManager>.Instance.Station = gameObject;
        Singleton<RL.TurnManager>.Instance.OnPostTurn += OnPostTurn;

        // Station energy setup.
        stationEnergy.value = MaxPower;
        // Power starts full. A MaxPower of 0 skips the division and shows 0.
        if (MaxPower == 0)
        {
            stationEnergy.radialUI.fillAmount = 0f;
            stationEnergy.labelUI.text = "0";
        }
        else
        {
            stationEnergy.radialUI.fillAmount = (float)Power / (float)MaxPower;
            stationEnergy.labelUI.text = Power.ToString();
        }

        // Rescue countdown setup.
        RescueCountdown.paneUI.gameObject.SetActive(false);
        RescueCountdown.value = CountdownToRescue;
        RescueCountdown.maxValue = CountdownToRescue;
        RescueCountdown.radialUI.fillAmount = 1f;
        RescueCountdown.labelUI.text = CountdownToRescue.ToString();
    }

    void OnPostTurn()
    {
        HandleEnergyTick();
    }

    void HandleEnergyTick()
    {
        // Clamping happens only after each turn, so within a turn Power can go negative or above
        // MaxPower.
        if (Power < 0)
            Power = 0;

        if (Power > MaxPower)
            Power = MaxPower;

        // Power 40 of 200 fills a fifth of the dial.
        stationEnergy.radialUI.fillAmount = MaxPower == 0 ? 0f : (float)Power / (float)MaxPower;
        stationEnergy.labelUI.text = Power.ToString();
    }
}
