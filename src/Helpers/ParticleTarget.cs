using UnityEngine;
using Zenject;

namespace RalroLix.Helpers
{
    /// <summary>
    /// A particle that flies from where it starts to its target in flyTime seconds and removes
    /// itself on arrival.
    /// </summary>
    public class ParticleTarget : MonoBehaviour
    {
        public Transform target;
        public float flyTime = 0.5f;

        Vector3 startPosition;
        float elapsedTime;

        public class Factory : PlaceholderFactory<ParticleTarget>
        {
        }

        void Start()
        {
            startPosition = transform.position;
        }

        void Update()
        {
            elapsedTime += Time.deltaTime;

            if (target != null)
            {
                transform.position = startPosition + (target.position - startPosition) * Mathf.Min(1.0f, elapsedTime / flyTime);
            }

            if (elapsedTime >= flyTime)
            {
                Destroy(gameObject);
            }
        }
    }
}
