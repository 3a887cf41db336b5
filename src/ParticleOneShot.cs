/*
 * Plays the attached particle system once and destroys its object after the system's duration.
 */
using System.Collections;
using UnityEngine;

public class ParticleOneShot : MonoBehaviour
{
    private float life_time;

	public ParticleOneShot()
	{
	}

    public void Play()
    {
        life_time = gameObject.GetComponent<ParticleSystem>().duration;
        gameObject.GetComponent<ParticleSystem>().Play();

        StartCoroutine("PlayParticle");
    }
	
    /// <summary>
    /// Started by name from Play, and waits the life_time that Play read.
    /// </summary>
    IEnumerator PlayParticle()
    {
        yield return new WaitForSeconds(life_time);
        Destroy(gameObject);
    }
}
