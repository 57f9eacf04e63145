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

    private bool flag = true;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
        // The flag stays false until the coroutine resets it, so a strike visible over several
        // frames spawns only one light.
        if (s.particleCount == 1 && flag == true)
        {
            _particles = new ParticleSystem.Particle[s.main.maxParticles];

            flag = false;
            var thunderInstance=Light.Instantiate(thunderL);
            thunderInstance.transform.parent = this.transform;
            int num = s.GetParticles(_particles);
            for (int i = 0; i < num; i++)
            {
                // Each pass overwrites the position, so the light ends at the last particle
                // returned.
                thunderInstance.transform.localPosition = _particles[i].position;
                
            }
            StartCoroutine(destoryLight(thunderInstance));
        }

    }
    IEnumerator destoryLight(Light l)
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(l.gameObject);
        flag = true;
    }

}
