using EvraTro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Money display. Games score points into it and celebrate with a burst of stars.
/// </summary>
public class Wallet : MonoBehaviour
{
    public static Wallet instance;

    public ParticleSystem stars;
    public Text money;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Stars burst where the particle system stands.
    /// </summary>
    public void StarsExplosion(int count)
    {
        stars.Emit(count);
    }

    public void StarsExplosion(int count, Vector3 position)
    {
        stars.transform.position = position;
        StarsExplosion(count);
    }

    public void ScorePoints(int points, float delay)
    {
        StartCoroutine(Utils.ActionRoutine(delay, () =>
        {
            ManagerMoney.Add(points);
            money.text = ManagerMoney.Money.ToString();
        }));
    }
}
