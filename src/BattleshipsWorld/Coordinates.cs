/*
 * Init builds the labels once, and any later Init call only replays the fade on the labels that
 * already exist. Each label fades from ManagerPalette.TransparentWhite to white over anim_time,
 * starting anim_delta seconds after the label before it. Destroy removes the clones, then this
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattleshipsWorld
{
    /// <summary>
    /// Fades in a row of coordinate labels. This object is label 0, and each further label is a
    /// clone of the one before it placed along offset.
    /// </summary>
    public class Coordinates : MonoBehaviour
    {
        /// <summary>
        /// Entry 0 is this object; the later entries are its clones.
        /// </summary>
        GameObject[] objects;
        TMPro.TextMeshPro[] textMesh;
        int child;
        bool inited;

        /// <summary>
        /// Resets the colour on enable, so the label stays invisible until its fade runs.
        /// </summary>
        void OnEnable()
        {
            gameObject.GetComponent<TMPro.TextMeshPro>().color = ManagerPalette.TransparentWhite;
        }

        /// <summary>
        /// chain needs at least size strings, one per label. With size 1 only this object is
        /// labelled.
        /// </summary>
        public void Init(int size, string[] chain, Vector3 offset)
        {
            if (inited)
            {
                StartAnimations();
                return;
            }

            objects = new GameObject[size];
            textMesh = new TMPro.TextMeshPro[size];

            // Gestion del primero
            objects[0] = gameObject;
            textMesh[0] = gameObject.GetComponent<TMPro.TextMeshPro>();
            SetText(textMesh[0], chain[0]);
            StartAnimation(textMesh[0], 0f);

            // Gestion del resto
            for(int i = 1; i < size; i++)
            {
                // Each clone sits under its own holder, which is placed at i * offset from this
                // object. Example: offset (1, 0, 0) and i = 3 give (3, 0, 0).
                GameObject hijoCreado = new GameObject();
                Transform holderTransform = hijoCreado.transform;
                hijoCreado.name = "Placeholder" + i;
                // Cloned before its holder joins this object, from the label before it, so no clone
                // copies the holders.
                GameObject instantiatedObject = Instantiate(objects[i - 1], holderTransform);
                holderTransform.parent = transform;
                holderTransform.localPosition = i * offset;
                holderTransform.localScale = Vector3.one;

                TMPro.TextMeshPro tm = instantiatedObject.GetComponent<TMPro.TextMeshPro>();

                // Removes the clone's copy of this component, so only this object runs Init and
                // owns the arrays.
                Destroy(instantiatedObject.GetComponent<Coordinates>());

                objects[i] = instantiatedObject;
                textMesh[i] = tm;

                tm.color = ManagerPalette.TransparentWhite;

                // Clears the copied transform, so the clone sits exactly at its holder.
                instantiatedObject.transform.localScale = Vector3.one;
                instantiatedObject.transform.localPosition = Vector3.zero;

                SetText(tm, chain[i]);

                // Label i waits i * 0.2 s, so label 4 starts 0.8 s after label 0.
                StartAnimation(tm, anim_delta * i);
            }

            inited = true;
        }

        void SetText(TMPro.TextMeshPro text, string s)
        {
            text.text = s;
        }

        const float anim_time = .7f;
        const float anim_delta = .2f;

        void StartAnimations()
        {
            for(int i = 0; i < textMesh.Length; i++)
            {
                StartAnimation(textMesh[i], anim_delta * i);
            }
        }

        void StartAnimation(TMPro.TextMeshPro text, float wait)
        {
            StartCoroutine(StartAnimationRoutine(text, wait));
        }

        /// <summary>
        /// t can pass anim_time on the last frame. Color.Lerp clamps the fraction, so the label
        /// ends fully white.
        /// </summary>
        IEnumerator StartAnimationRoutine(TMPro.TextMeshPro text, float wait)
        {
            yield return new WaitForSeconds(wait);

            float t = 0f;
            while(t < anim_time)
            {
                yield return null;
                t += Time.deltaTime;

                text.color = Color.Lerp(ManagerPalette.TransparentWhite, Color.white, t/anim_time);
            }
        }

        /// <summary>
        /// Starts at 1 because entry 0 is this object, which is destroyed last.
        /// </summary>
        public void Destroy()
        {
            for (int i = 1; i < objects.Length; i++)
            {
                Destroy(objects[i]);
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Stops any fade still running on this object.
        /// </summary>
        void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
