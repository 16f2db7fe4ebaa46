/*
 * Plays a ParticleSystem by hand on real time instead of scaled game time, so it runs even while
 * Time.timeScale is zero. OnEnable restarts it, Update advances it by the real time since the last
 * frame, and the object deactivates itself once the system's duration has passed.
 */
using UnityEngine;

public class ParticleAnimator : MonoBehaviour
{
    ParticleSystem particle;
    float lastTime;
    float elapsedTime = 0f;

    void OnEnable()
    {
        particle = GetComponent<ParticleSystem>();
        elapsedTime = 0f;

        lastTime = Time.realtimeSinceStartup;
        particle.Simulate(0.0f, true, true);
    }

    // Update is called once per frame
    void Update()
    {
        float deltaTime = Time.realtimeSinceStartup - lastTime;
        Debug.Log("deltaTime = " + deltaTime);

        particle.Simulate(deltaTime, true, false);
        lastTime = Time.realtimeSinceStartup;

        elapsedTime += Time.unscaledDeltaTime;
        if (elapsedTime >= particle.duration)
        {
            gameObject.SetActive(false);
        }
    }
}
