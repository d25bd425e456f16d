/*
 * Steps through two tutorials, for minigames and for stores, one panel at a time. Each continue
 * click hides every panel of that tutorial and shows the next; after the last one it marks the
 * tutorial as seen and raises a DatabaseManager flag to save progress, with tutorialIDToUpdate 1
 * for minigames and 2 for stores.
 */
using UnityEngine;

public class AdvancedTutorial : MonoBehaviour
{
    public GameObject[] minigamesTutorialPanels;
    int minigameTutorialIndex;

    [Space(10)]

    public GameObject[] storesTutorialPanel;
    int storeTutorialIndex;

    // Start is called before the first frame update
    void Start()
    {
        for (int a = 0; a < minigamesTutorialPanels.Length; a++)
        {
            this.minigamesTutorialPanels[a].SetActive(false);
        }
    }

    public void ClickContinueOnMinigamesTutorialPanel()
    {
        this.minigameTutorialIndex++;
        for (int a = 0; a < minigamesTutorialPanels.Length; a++)
        {
            this.minigamesTutorialPanels[a].SetActive(false);
        }

        // The index starts at 0 and grows by one per click, so clicks one to four show panels 1 to
        // 4 and the fifth click reaches 5 and saves.
        if (this.minigameTutorialIndex >= 5)
        {
            DataStorage.minigameTutorialDisplayed = true;
            DataStorage.tutorialIDToUpdate = 1;
            DatabaseManager.updateAdvancedTutorialProgress = true;
        }
        else
        {
            this.minigamesTutorialPanels[this.minigameTutorialIndex].SetActive(true);
        }
    }

    public void ClickContinueOnStoresTutorialPanel()
    {
        this.storeTutorialIndex++;
        for (int a = 0; a < this.storesTutorialPanel.Length; a++)
        {
            this.storesTutorialPanel[a].SetActive(false);
        }

        // Six steps: clicks one to five show panels 1 to 5 and the sixth click saves progress.
        if (this.storeTutorialIndex >= 6)
        {
            DataStorage.storesTutorialDisplayed = true;
            DataStorage.tutorialIDToUpdate = 2;
            DatabaseManager.updateAdvancedTutorialProgress = true;
        }
        else
        {
            this.storesTutorialPanel[this.storeTutorialIndex].SetActive(true);
        }
    }
}
