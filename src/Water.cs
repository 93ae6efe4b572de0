/*
 * Puddle whose two particle systems scale with an integer size. Extension activates the object and
 * grows it, Narrow shrinks it and hides it at zero, and each change rescales both start sizes.
 */
using UnityEngine;

public class Water : MonoBehaviour 
{
	public ParticleSystem corrugated;//波纹
    public ParticleSystem halo;//水晕
    private ParticleSystem.MainModule corrugatedMainModule;
    private ParticleSystem.MainModule haloMainModule;

    public int size;//起始尺寸

    private void Awake()
    {
        // The module handles are cached once; setting their startSize changes the underlying
        // particle systems.
        corrugatedMainModule = corrugated.main;
        haloMainModule = halo.main;
    }

    public Water Init() 
    {
        // Init resets only the counter; the object's active state and start sizes are not touched.
        size = 0;
        return this;
    }

    public int GetSize()
    {
        return size;
    }

    private void SetStartSize()
    {
        if (size > 3) 
        {
            return;
        }
        else
        {
            // Size 2 gives ripple start size 4 + 2.4 = 6.4 and halo 8.3 + 8 = 16.3; above 3 the
            // previous values stay.
            corrugatedMainModule.startSize = 4f + 1.2f * size;
            haloMainModule.startSize = 8.3f + 4f * size;
        }
    }

    public void Extension() 
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        size++;
        SetStartSize();
    }

    public void Narrow()
    {
        size--;
        SetStartSize();
        if (size == 0) 
        {
            gameObject.SetActive(false);
        }
    }
}
