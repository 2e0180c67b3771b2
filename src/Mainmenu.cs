/*
 * Main menu that shows the chosen skin and player name, then loads the game or the skin selection
 * scene, or quits. Start copies the selection stored statically by Selection_Character_menu into
 * its own statics. It falls back to StarterSkin and index 0 when nothing was confirmed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Mainmenu : MonoBehaviour
{
    public static int SelectedSkinIndex = -1;
    public static GameObject SelectedSkin;

    public Text PlayerNameText;
    public GameObject StarterSkin;

    public GameObject Skinpos;

    private void Start()
    {
        if (Selection_Character_menu.SelectedCharacter != null)
        {
            SelectedSkin = Selection_Character_menu.SelectedCharacter;
            SelectedSkinIndex = Selection_Character_menu.SelectedCharacterIndex;


            
        }
        else
        {
            SelectedSkin = StarterSkin;
            SelectedSkinIndex = 0;
            Debug.Log("Aucun personnage sélectionné, utilisation du skin par défaut.");
        }


        // Passing false places the preview at Skinpos using the prefab's local position and
        // rotation.
        Instantiate(SelectedSkin, Skinpos.transform, false);

        if (Selection_Character_menu.PlayerName != null)
        {
            PlayerNameText.text = Selection_Character_menu.PlayerName;
        }
                
    }

    public void Play()
    {
        SceneManager.LoadScene("Map1");
    }

    public void Custom()
    {
        SceneManager.LoadScene("SelectionSkinCharacter");
    }


    public void Quit()
    {
        // In the Editor, Application.Quit does nothing, so the log line is the only visible effect
        // there.
        Application.Quit();
        Debug.Log("Quitter l'application");
    }

}
