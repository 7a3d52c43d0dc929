/*
 * Singleton over UnityEngine.Random. The int range excludes max, while the float range includes
 * both ends.
 */
using UnityEngine;

public class RANDOMIZER : MonoBehaviour
{
    public static RANDOMIZER m;

    void Awake()
    {
        m = this;
    }

    // MAX IS EXCLUSIVE
    public int GetRandomInt(int min, int max)
    {
        return Random.Range(min, max);
    }

    public float GetRandomFloat(float min, float max)
    {
        return Random.Range(min, max);
    }
}
