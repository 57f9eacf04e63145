using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lights each lightning strike for half a second at the strike particle's position.
/// </summary>
public class Thunder : MonoBehaviour
{
    public ParticleSystem s;
    private ParticleSystem.Particle[] _particles;
    private Light[] _lights;
    public Light thunderL;

    private bool strikeReady = true;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
        // strikeReady stays false until the coroutine resets it, so a strike visible over several
        // frames spawns only one light.
        if (s.particleCount == 1 && strikeReady)
        {
            _particles = new ParticleSystem.Particle[s.main.maxParticles];

            strikeReady = false;
            var thunderInstance=Light.Instantiate(thunderL);
            thunderInstance.transform.parent = this.transform;
            int count = s.GetParticles(_particles);
            for (int i = 0; i < count; i++)
            {
                // Each pass overwrites the position, so the light ends at the last particle
                // returned.
                thunderInstance.transform.localPosition = _particles[i].position;
                
            }
            StartCoroutine(destoryLight(thunderInstance));
        }

    }
    IEnumerator destoryLight(Light light)
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(light.gameObject);
        strikeReady = true;
    }

}
