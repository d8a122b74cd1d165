/*
 * Plays card sounds and particle effects. PlaySE loads a clip by name from Resources under SE/ and
 * plays it, and each effect's object is activated before it plays, in case it is inactive.
 */
using UnityEngine;

/// <summary>
/// Sounds and effects of the equipped cards.
/// </summary>
public class CardSe : MonoBehaviour
{
    [SerializeField]
    AudioSource audioSource;

    [SerializeField]
    ParticleSystem shieldFx;

    [SerializeField]
    ParticleSystem breakFx;

    public void PlaySE(string name)
    {
        audioSource.clip = Resources.Load<AudioClip>("SE/" + name);
        audioSource.Play();
    }

    public void ShieldEffect()
    {
        PlayEffect(shieldFx);
    }

    public void BreakEffect()
    {
        PlayEffect(breakFx);
    }

    void PlayEffect(ParticleSystem fx)
    {
        fx.gameObject.SetActive(true);
        fx.Play();
    }
}
