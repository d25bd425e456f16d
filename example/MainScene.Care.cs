using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The dragon's mood reactions, the game's sounds, the main-scene tutorial and the ranges of the
    // main UI's bars.
    static void BuildDragonCare()
    {
        GameObject care = new GameObject("DragonCare");
        care.AddComponent<DragonMood>();
        care.AddComponent<AudioManager>();
        care.AddComponent<MainSceneTutorial>();

        // Inspector ranges: the bars show percentages, the energy timer its 300 seconds and the
        // mood -100 to 100.
        MainSceneUI ui = GameObject.Find("ScriptManager").GetComponent<MainSceneUI>();
        Slider[] percentages =
        {
            ui.dragonHungerSlider, ui.SliderDragonEnergySlider, ui.dragonInfoPanelHungerSlider, ui.dragonInfoPanelEnergySlider,
            ui.dragonInfoFlySlider, ui.dragonInfoPowerSlider, ui.dragonInfoRunSlider, ui.dragonInfoSwimSlider,
            ui.crystalUsedFlySlider, ui.crystalUsedPowerSlider, ui.crystalUsedRunSlider, ui.crystalUsedSwimSlider
        };
        foreach (Slider bar in percentages)
        {
            bar.maxValue = 100;
        }
        ui.dragonEnergyTimerSlider.maxValue = 300;
        foreach (Slider mood in new[] { ui.dragonMoodSliderTop, ui.dragonMoodSlider })
        {
            mood.minValue = -100;
            mood.maxValue = 100;
        }
    }
}
