using UnityEngine;

/// <summary>
/// Builds a random dragon look: four body colours plus an eye material, stored in DataStorage as
/// "colour_index" strings and loaded into selectedDragonMaterial slots that depend on dragonType.
/// </summary>
public class GenerateDragonColors : MonoBehaviour
{
    //Integers para saber que indice tiene cada material
    private int firstMatIndex;
    private int secondMatIndex;
    private int thirdMatIndex;
    private int fourthMatIndex;
    //Integers para saber el color de cada material
    private int firstMatColor;
    private int secondMatColor;
    private int thirdMatColor;
    private int fourthMatColor;

    public int[] matIndex = new int[6];

    /// <summary>
    /// The egg the player picks (0 to 9, as InstantiateDragon names them) holds a new dragon of a
    /// random type (0 Tiger, 1 Sea, 2 Mouse), at stage 0 with its three hearts.
    /// </summary>
    public void ClickOnEgg(int egg)
    {
        DataStorage.eggSelectedIndex = egg;
        DataStorage.dragonType = Random.Range(0, 3);
        DataStorage.dragonStage = 0;
        DataStorage.dragonLives = 3;
        DataStorage.dragonIsDead = false;
        GenerateRandomCombination();
    }

    public void GenerateRandomCombination()
    {
        //El primer material es el que se le asigna por el tipo de huevo
        firstMatColor = DataStorage.eggSelectedIndex;
        // Egg colours 0 and 8 always use variant 0; any other egg colour gets a random variant.
        if (DataStorage.eggSelectedIndex == 0 || DataStorage.eggSelectedIndex == 8)
        {
            firstMatIndex = 0;
        }
        else
        {
            // Integer Random.Range excludes the upper bound, so this yields 0 to 8.
            firstMatIndex = Random.Range(0, 9);
        }

        //Segundo material
        secondMatColor = Random.Range(0, 9);
        // Same rule as the egg colour: colours 0 and 8 are pinned to variant 0.
        if (secondMatColor == 0 || secondMatColor == 8)
        {
            secondMatIndex = 0;
        }
        else
        {
            secondMatIndex = Random.Range(0, 9);
        }

        //Tercer material
        thirdMatColor = Random.Range(0, 9);
        if (thirdMatColor == 0 || thirdMatColor == 8)
        {
            thirdMatIndex = 0;
        }
        else
        {
            thirdMatIndex = Random.Range(0, 9);
        }

        //Cuarto material
        fourthMatColor = Random.Range(0, 9);
        if (fourthMatColor == 0 || fourthMatColor == 8)
        {
            fourthMatIndex = 0;
        }
        else
        {
            fourthMatIndex = Random.Range(0, 9);
        }

        //Generar material del ojo del dragon
        DataStorage.dragonEyeMaterialIndex = Random.Range(0, 24);

        //Guardar string completo de los materiales
        DataStorage.firstMatColor = firstMatColor + "_" + firstMatIndex;
        DataStorage.secondMatColor = secondMatColor + "_" + secondMatIndex;
        DataStorage.thirdMatColor = thirdMatColor + "_" + thirdMatIndex; 
        DataStorage.fourthMatColor = fourthMatColor + "_" + fourthMatIndex;

        SetDragonMaterials();

        // Set last, once every colour string is stored in DataStorage.
        DatabaseManager.saveDragonEggInitialData = true;

    }

    /// <summary>
    /// The four colour strings and the two fixed materials into the selectedDragonMaterial slots
    /// of the dragon's type; a loaded dragon gets its skin from here too.
    /// </summary>
    public static void SetDragonMaterials()
    {
        //Cambiar material del dragon
        if (DataStorage.dragonType == 0)
        {
            // If no Material exists at the path, the slot is set to null.
            DataStorage.selectedDragonMaterial[1] = Resources.Load("Materials/" + DataStorage.firstMatColor, typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[3] = Resources.Load("Materials/" + DataStorage.secondMatColor, typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[0] = Resources.Load("Materials/" + DataStorage.thirdMatColor, typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[2] = Resources.Load("Materials/" + DataStorage.fourthMatColor, typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[5] = Resources.Load("Materials/5_3", typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[4] = Resources.Load("Materials/7_3", typeof(Material)) as Material;
        }
        else if (DataStorage.dragonType == 1)
        {
            DataStorage.selectedDragonMaterial[0] = Resources.Load("Materials/" + DataStorage.firstMatColor, typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[1] = Resources.Load("Materials/" + DataStorage.secondMatColor, typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[2] = Resources.Load("Materials/" + DataStorage.thirdMatColor, typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[3] = Resources.Load("Materials/" + DataStorage.fourthMatColor, typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[4] = Resources.Load("Materials/5_3", typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[5] = Resources.Load("Materials/7_3", typeof(Material)) as Material;
        }
        else if (DataStorage.dragonType == 2)
        {
            DataStorage.selectedDragonMaterial[1] = Resources.Load("Materials/" + DataStorage.firstMatColor, typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[2] = Resources.Load("Materials/" + DataStorage.secondMatColor, typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[0] = Resources.Load("Materials/" + DataStorage.thirdMatColor, typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[3] = Resources.Load("Materials/" + DataStorage.fourthMatColor, typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[4] = Resources.Load("Materials/5_3", typeof(Material)) as Material;
            DataStorage.selectedDragonMaterial[5] = Resources.Load("Materials/7_3", typeof(Material)) as Material;
        }
    }

}
