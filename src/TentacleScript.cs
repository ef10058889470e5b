using UnityEngine;

/// <summary>
/// A tentacle that dies when a barrel explodes next to it.
/// </summary>
public class TentacleScript : MonoBehaviour
{
    public int scorePoints = 10;
    private bool isDead = false;

    /// <summary>
    /// Shared death path: shake, explosion, comic text, drop check and score, then destruction.
    /// </summary>
    public void GotHit()
    {
        // A second hit before Destroy takes effect at the end of the frame is ignored.
        if (isDead)
            return;
        isDead = true;

        //NEW SCREEN SHAKE
        ScreenShakeScript.Instance.SetNewShake(0.25f, 0.5f, 0);

        //NEW EXPLOSION
        GameObject expl = (GameObject)Instantiate(MainScript.instance.explosionPrefab, gameObject.transform.position, Quaternion.identity);

        SoundManagerScript.Instance.AddSound(expl.GetComponent<AudioSource>());

        //NEW COMIC TEXTE
        Instantiate(MainScript.instance.comicTexteParticlePrefab[Random.Range(0, MainScript.instance.comicTexteParticlePrefab.Count)], gameObject.transform.position, Quaternion.identity);

        MainScript.instance.CheckForEnemyDrop(gameObject.transform.position);
        HighscoreManagerScript.Instance.AddScore(scorePoints, gameObject.transform.position);
        Destroy(gameObject);
    }
}
