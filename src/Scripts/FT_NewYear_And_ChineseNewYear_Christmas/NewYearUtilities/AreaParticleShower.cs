using UnityEngine;

[System.Serializable]
public class AreaParticle
{
    public string areaName;
    public ParticleSystem particle;
}

/// <summary>
/// Attach this code to the single object - instanted object
/// Because new year and chinese new year turn this on by their condition, update from gameplay
/// </summary>
public class AreaParticleShower : MonoBehaviour
{
    public AreaParticle[] areaParticles;

    void Awake()
    {
        // Particles are only switched on area changes, so none run before the first change.
        AreaManager.OnChangeArea += RunParticle;
    }

    void RunParticle(AreaData area)
    {
        for (int i = 0; i < areaParticles.Length; i++)
        {
            // The match ignores case, and every matching entry plays. All other entries are
            // cleared first, so their particles vanish at once instead of fading out.
            if (area.name.ToLower().Equals(areaParticles[i].areaName.ToLower()))
            {
                areaParticles[i].particle.Play();
            }
            else
            {
                areaParticles[i].particle.Clear();
                areaParticles[i].particle.Stop();
            }
        }
    }
}
