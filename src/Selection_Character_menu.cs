/*
 * Skin selection screen. One button cycles through the skins of a CharacterSkinData asset and
 * replaces the displayed preview each time. The other button confirms. Confirming stores the skin
 * prefab, its index and the typed name in static fields, which survive the scene change, and then
 * loads the main menu, which reads them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Selection_Character_menu : MonoBehaviour
{
    [Header("UI Elements")]
    public Button buttonNextCharacter;
    public Text Title;
    public Button buttonConfirmSelection;
    public Text SkinNbText;
    public Text PlayerNameWrite;

    [Header("Character Selection")]
    public CharacterSkinData CSkin;
    public GameObject currentlySelectCharacter;
    public Transform characterDisplayLocation;
    /// <summary>
    /// Starts at 0, so Start shows the first skin.
    /// </summary>
    private int currentlySelectCharacterIndex;


    /// <summary>
    /// Stays -1 until a skin is confirmed. Mainmenu checks SelectedCharacter, not this index, to
    /// choose its fallback.
    /// </summary>
    public static int SelectedCharacterIndex = -1;
    [Header("Données globale")]
    public static GameObject SelectedCharacter;
    public PlayerData playerData;

    /// <summary>
    /// Keeps this default until a confirm. Mainmenu shows it whenever it is not null.
    /// </summary>
    public static string PlayerName = "Player Name";
    private GameObject instantiatedCharacter;


    void Start()
    {
        buttonNextCharacter.onClick.AddListener(ButtonNextCharacter);
        buttonConfirmSelection.onClick.AddListener(ConfirmSelectedCharacter);
        InstantiateSelectedCharacter();
    }

    private void SetSkinLengthString(int index)
    {
        SkinNbText.text = (index + 1).ToString() + " / " + CSkin.Length(); //+1 car le compteur commence a 0 pour éviter qu'il dise que là on en est a 0/6

    }

    private void SetTitle(string NameCharacter)
    {
        Title.text = NameCharacter;
    }
    /// <summary>
    /// The name is read from the label only on confirm, so typing without confirming changes
    /// nothing.
    /// </summary>
    private void SetPlayerName()
    {
        PlayerName = PlayerNameWrite.text;
    }

    void InstantiateSelectedCharacter()
    {
        if (instantiatedCharacter != null)
        {
            Destroy(instantiatedCharacter); // detruit le skin précédent pour en instancier un nouveau
        }
        currentlySelectCharacter = CSkin.GetCSkin(currentlySelectCharacterIndex);
        SetTitle(currentlySelectCharacter.name);
        SetSkinLengthString(currentlySelectCharacterIndex);

        // currentlySelectCharacter keeps the prefab and instantiatedCharacter the scene copy.
        // Confirming therefore stores the prefab, not the preview that is destroyed with the
        // scene.
        instantiatedCharacter = Instantiate(currentlySelectCharacter, characterDisplayLocation.transform, false);
    }


    public void ButtonNextCharacter()
    {
        currentlySelectCharacterIndex++;

        // Wraps after the last skin: with 6 skins, index 5 plus 1 becomes 0.
        if (currentlySelectCharacterIndex >= CSkin.Length())
        {
            currentlySelectCharacterIndex = 0; // recommence au premier personnage quand on arrive au dernier
        }

        InstantiateSelectedCharacter();
    }

    public void ConfirmSelectedCharacter()
    {
        // Static fields are used because the scene load below destroys this component.
        SelectedCharacter = currentlySelectCharacter;
        SelectedCharacterIndex = currentlySelectCharacterIndex;
        SetPlayerName();

        Debug.Log("Le personnage sélectionné est : " + currentlySelectCharacter.name);
        Debug.Log("L'index de personnage sélectionné est : " + SelectedCharacterIndex);
        Debug.Log("Le nom de joueur à été changer à : " + PlayerName);
        SceneManager.LoadScene("S_MainMenu");
        
    }
}
