using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Flashes a vignette when the character takes damage, then fades it out.
/// </summary>
public class SC_TakeDmg : MonoBehaviour
{
    public float intensity;
    private PostProcessVolume _volume;
    private Vignette _vignette;
    public Character character;

    // Start is called before the first frame update
    void Start()
    {
        _volume = GetComponent<PostProcessVolume>();
        _volume.profile.TryGetSettings(out _vignette);

        // Without a vignette, Start stops here and the effect cannot run.
        if (!_vignette)
        {
            Debug.LogError("Erreur: Vignette non trouvée dans le profil de PostProcess.");
            return;
        }

        // Assurer que l'effet de vignette est désactivé au début
        _vignette.enabled.Override(false);
    }

    // Update is called once per frame
    void Update()
    {
        // On every frame this is true, the fade under way stops and a new one starts from 0.4, so
        // only one coroutine lowers the shared intensity.
        if (character.GetTookDmg())
        {
            StopAllCoroutines();
            StartCoroutine(TakeDamageEffect());
        }
    }

    private IEnumerator TakeDamageEffect()
    {
        // Appliquer l'effet de vignette
        intensity = 0.4f;
        _vignette.enabled.Override(true);
        _vignette.intensity.Override(intensity);

       // Holds full intensity for 0.4 s, then drops 0.01 every 0.1 s. That is about 40 steps,
       // roughly 4 s, to reach zero.
       yield return new WaitForSeconds(0.4f);

       while (intensity > 0f)
        {
            intensity -= 0.01f;
            _vignette.intensity.Override(intensity);

            // Clamps to zero and switches the effect off so no negative intensity stays applied.
            if (intensity <= 0f)
            {
                intensity = 0;
                _vignette.enabled.Override(false);
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
