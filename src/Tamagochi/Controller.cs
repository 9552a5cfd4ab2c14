/*
 * Runs a five-step check-up on a pet character: ear, heart, thermometer, rays and hands, beginning
 * at firstStep. StartStep shows a step's icon, tool, target, narration and looping sound, and
 * points a guide hand at the target. Each frame Update2 turns mouse input into world positions and
 * calls UpdateStep for the current step. While the button is held, the tool follows the mouse
 * delta, and time spent with the pointer over the target, as reported by Target.mouseIsOver, adds
 * up toward that step's required time. When the time is exceeded, EndStep hides the step, stops
 * its sound and, one second later, starts the next step, or ends the level after hands.
 */
using UnityEngine;
using EvraTro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Spine;
using Spine.Unity;

namespace Tamagochi
{
    public class Controller : Level
    {
		public Animator anim;
		public Hand hand;

        /// <summary>
        /// Must be one of "ear", "heart", "termometer", "rays" or "hands"; any other value only
        /// logs an error, and no step starts.
        /// </summary>
        [Header("Steps")]
        public string firstStep;


        [Header("Ear")]
        public Image iconEar;
        public GameObject toolEar;
        public Target targetEar;
        public float targetEarTime;
        /// <summary>
        /// Each underscored time field is the seconds held over its target so far, compared against
        /// the public time of the same step; Start2 resets them all to 0.
        /// </summary>
        float _targetEarTime;
        public Image iconEarFill;
        SpriteRenderer toolEarSprite;
        public GameObject toolEarHighlight;
        public AudioClip otoscopeSound;
        ManagerSoundSource otoscopeSource;
        public AudioClip earNarration;
		public Transform handEar;

        [Header("Heart")]
        public Image iconHeart;
        public GameObject toolHeart;
        public Target targetHeart;
        public float targetHeartTime;
        float _targetHeartTime;
        public GameObject heartBeatObject;
        public Image heartBeatLine;
        public Image iconHeartFill;
        SpriteRenderer toolHeartSprite;
        public AudioClip heartbeatSound;
        ManagerSoundSource heartbeatSource;
        public AudioClip heartNarration;
		public Transform handHeart;


        [Header("Termometer")]
        public Image iconTermometer;
        public GameObject toolTermometer;
        public Target targetTermometer;
        public float targetTermometerTime;
        float _targetTermometerTime;
        public Transform termometerMercury;
        /// <summary>
        /// Y scales of the mercury at zero and full thermometer progress.
        /// </summary>
        public float termometerMinSize;
        public float termometerMaxSize;
        public Image iconTermometerFill;
        SpriteRenderer toolTermometerSprite;
        public AudioClip termometerSound;
        public float minPitch;
        public float maxPitch;
        ManagerSoundSource termometerSource;
        public AudioClip termometerNarration;
		public Transform handTermometer;

		[Header("Rays")]
        public Image iconRays;
        public GameObject toolRays;
        public Target targetRays;
        public float targetRaysTime;
        float _targetRaysTime;
        public Image iconRaysFill;
        SpriteRenderer toolRaysSprite;
        public SpriteRenderer p1;
        public SpriteRenderer p2;
        public SpriteRenderer p3;
        public GameObject raysMaskObject;
        public AudioClip raysSound;
        ManagerSoundSource raysSource;
        /// <summary>
        /// Rays sound pitch while the tool is away from, and over, the target.
        /// </summary>
        public float normalPitch;
        public float highPitch;
        public AudioClip raysNarration;
        public Transform handRays;

		[Header("Hands")]
        public Image iconHands;
        public Target targetHands;
        public float targetHandsTime;
        float _targetHandsTime;
        public Image iconHandsFill;
        public AudioClip cosquillasSound;
        ManagerSoundSource cosquillasSource;
        public AudioClip handsNarration;
        public Transform handHands;

        /// <summary>
        /// Name of the running step. It is empty between steps so that Update2 skips UpdateStep
        /// during EndStep's one-second delay.
        /// </summary>
        string actualStep;
        /// <summary>
        /// Offset from the tool to the target's parent, recomputed on each press in the drag steps.
        /// </summary>
        Vector3 offsetTarget;


        Camera cam;
        Vector3 mousePos;
        Vector3 prevMousePos;
        /// <summary>
        /// Half-width and half-height of the orthographic view, used to clamp dragged tools
        /// symmetrically around world x=0, y=0.
        /// </summary>
        Vector3 maxPos;

        private void Awake()
        {
            // The main camera is cached here and used for all mouse-to-world conversions.
            if ((cam = Camera.main) == null)
            {
                Debug.LogError("MainCamera is null!");
            }

            toolEarSprite = toolEar.GetComponent<SpriteRenderer>();
            toolHeartSprite = toolHeart.GetComponent<SpriteRenderer>();
            toolTermometerSprite = toolTermometer.GetComponent<SpriteRenderer>();
            toolRaysSprite = toolRays.GetComponent<SpriteRenderer>();
        }


        protected override void Start2()
        {
            toolEar.SetActive(false);
            toolHeart.SetActive(false);
            toolTermometer.SetActive(false);
            toolRays.SetActive(false);
            targetEar.gameObject.SetActive(false);
            targetHeart.gameObject.SetActive(false);
            targetTermometer.gameObject.SetActive(false);
            targetRays.gameObject.SetActive(false);
            targetHands.gameObject.SetActive(false);

            IconActive(iconEar, false);
            IconActive(iconHeart, false);
            IconActive(iconTermometer, false);
            IconActive(iconRays, false);
            IconActive(iconHands, false);
            iconEarFill.fillAmount = 0;
            iconHeartFill.fillAmount = 0;
            iconTermometerFill.fillAmount = 0;
            iconRaysFill.fillAmount = 0;
            iconHandsFill.fillAmount = 0;

            _targetEarTime = 0;
            _targetHeartTime = 0;
            _targetTermometerTime = 0;
            _targetRaysTime = 0;
            _targetHandsTime = 0;

            heartBeatObject.SetActive(false);

            // With orthographicSize 5 on a 1920x1080 screen, maxPos becomes about (8.89, 5).
            maxPos.x = cam.orthographicSize * Screen.width / Screen.height;
            maxPos.y = cam.orthographicSize;


            StartStep(firstStep);
        }

        protected override void Update2()
        {
            // On the press frame both branches run, so prevMousePos equals mousePos and the first
            // drag delta is zero, which keeps the tool from jumping.
            if (Input.GetMouseButtonDown(0))
            {
                prevMousePos = mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
            }
            // While held, prevMousePos keeps the last frame's position, so UpdateStep moves tools
            // by the per-frame mouse delta.
            if (Input.GetMouseButton(0))
            {
                prevMousePos = mousePos;
                mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
            }

            if (actualStep != string.Empty)
            {
                UpdateStep(actualStep);
            }

            // The N key ends the current step at once, just as reaching the target time does.
            if (Input.GetKeyDown(KeyCode.N))
            {
                EndStep(actualStep);
            }
        }


        protected override void Next2()
        {
        }



        protected override void End2()
        {

        }


        protected override void Restart2()
        {
            // Restarts by running Start2 again in the same scene: it hides everything, clears
            // fills and timers, and starts firstStep.
            Start2();
        }



		/// <summary>
		/// Sets up one step: plays Idle, shows the guide hand, marks the step as current, brightens
		/// its icon and shows its tool and target. It fills the icon to 1, as the fill then drains
		/// with progress, and starts its narration and looping sound, keeping each sound source for
		/// UpdateStep to pause and EndStep to stop.
		/// </summary>
		public void StartStep (string step) {


			Debug.Log("StartStep: " + step);
			anim.Play("Idle");

			switch (step)
			{
				case "ear":
					hand.gameObject.SetActive(true);
					//Ponemos los iconos y demas segun los que comienzan
					actualStep = "ear";
					IconActive(iconEar, true);
					toolEar.SetActive(true);
					targetEar.gameObject.SetActive(true);
					iconEarFill.fillAmount = 1;
					toolEarHighlight.SetActive(false);
					// Only the ear narration waits 0.1 s; the other steps play theirs at once.
					StartCoroutine(Routines.Do(0.1f, () => { ManagerSound.PlayNarration(earNarration); }));
					otoscopeSource = ManagerSound.PlaySound(otoscopeSound, true, 1, (int)SoundType.Effect, 2);



					//Hand
					hand.Click(Camera.main.WorldToScreenPoint(targetEar.transform.position));
					// The guide hand travels from the step's hand anchor to the target's screen
					// position; the other drag steps do the same with their own anchors.
					hand.HoldAndTravel(handEar.position, Camera.main.WorldToScreenPoint(targetEar.transform.position), 2);
					break;
				case "heart":
					//Ponemos los iconos y demas segun los que comienzan
					hand.gameObject.SetActive(true);
					actualStep = "heart";
					IconActive(iconHeart, true);
					toolHeart.SetActive(true);
					targetHeart.gameObject.SetActive(true);
					heartBeatObject.SetActive(true);
					heartBeatLine.fillAmount = 0;
					iconHeartFill.fillAmount = 1;

					ManagerSound.PlayNarration(heartNarration);
					heartbeatSource = ManagerSound.PlaySound(heartbeatSound, true, 1, (int)SoundType.Effect, 2);

					//Hand
					hand.HoldAndTravel(handHeart.position, Camera.main.WorldToScreenPoint(targetHeart.transform.position), 2);
					break;
				case "termometer":
					//Ponemos los iconos y demas segun los que comienzan
					hand.gameObject.SetActive(true);
					actualStep = "termometer";
					IconActive(iconTermometer, true);
					toolTermometer.SetActive(true);
					targetTermometer.gameObject.SetActive(true);
					iconTermometerFill.fillAmount = 1;

					ManagerSound.PlayNarration(termometerNarration);
					termometerSource = ManagerSound.PlaySound(termometerSound, true, 1, (int)SoundType.Effect, 2);

					//Hand
					hand.HoldAndTravel(handTermometer.position, Camera.main.WorldToScreenPoint(targetTermometer.transform.position), 2);
					break;
				case "rays":
					//Ponemos los iconos y demas segun los que comienzan
					hand.gameObject.SetActive(true);
					actualStep = "rays";
					IconActive(iconRays, true);
					toolRays.SetActive(true);
					targetRays.gameObject.SetActive(true);
					iconRaysFill.fillAmount = 1;
					SetPsAlpha(0);

					ManagerSound.PlayNarration(raysNarration);
					raysSource = ManagerSound.PlaySound(raysSound, true, 1, (int)SoundType.Effect, 2);

					//Hand
					hand.HoldAndTravel(handRays.position, Camera.main.WorldToScreenPoint(targetRays.transform.position), 2);
					break;
				case "hands":
					hand.gameObject.SetActive(true);

					//Ponemos los iconos y demas segun los que comienzan
					actualStep = "hands";
					IconActive(iconHands, true);
					targetHands.gameObject.SetActive(true);
					iconHandsFill.fillAmount = 1;

					ManagerSound.PlayNarration(handsNarration);
					cosquillasSource = ManagerSound.PlaySound(cosquillasSound, true, 1, (int)SoundType.Effect, 2);
					// The tickle sound starts paused, so it plays only while the pointer is held
					// over the hands target.
					cosquillasSource.Pause(true);


					//Hand
					Hand.Pair p1 = new Hand.Pair();
					Hand.Pair p2 = new Hand.Pair();
					p1.pos = handHands.position;
					p2.pos = Camera.main.WorldToScreenPoint(targetHands.transform.position);
					hand.HoldAndTrace(new Hand.Pair[] { p1, p2 , p1}, 500, 0);
					break;
				default:
					Debug.LogError("WTF is this step? " + step);
					break;
			}

		}
        /// <summary>
        /// Runs every frame for the current step. It drags the tool by the mouse delta, clamped to
        /// maxPos, and adds Time.deltaTime to the step's timer only while the button is held and
        /// the target reports the pointer over it. It calls EndStep once the timer exceeds the
        /// step's required time. Releasing the button dims the tool and pauses the sound; only the
        /// thermometer loses progress, and the other timers just stop.
        /// </summary>
        public void UpdateStep(string step)
        {
            switch (step)
            {
                case "ear":
                    if (Input.GetMouseButtonDown(0))
                    {
                        Debug.Log("!!! Aloha man !!!");
                        Debug.Log(offsetTarget);
                        // On press the target is moved to the mouse position minus the tool's
                        // offset from the target's parent, keeping the target's own z.
                        offsetTarget = (toolEar.transform.position - targetEar.transform.parent.position);
                        Vector3 tp = mousePos - offsetTarget;
                        tp.z = targetEar.transform.position.z;
                        targetEar.transform.position = tp;
                    }
                    if (Input.GetMouseButton(0))
                    {
                        // z is zeroed so dragging never changes the tool's depth.
                        Vector3 d = mousePos - prevMousePos;
                        d.z = 0;
                        toolEar.transform.position += d;
                        Vector3 tp = toolEar.transform.position;
                        // For example, with maxPos.x 8.89, a drag ending at x=10 leaves the tool
                        // at x=8.89.
                        tp.x = Mathf.Clamp(tp.x, -maxPos.x, maxPos.x);
                        tp.y = Mathf.Clamp(tp.y, -maxPos.y, maxPos.y);
                        toolEar.transform.position = tp;


                        //comprobamos si el target esta en el area del raton si apretamos, se mueve el raton de sitio y suma el tiempo, pudiendo completar el paso
                        if (targetEar.mouseIsOver)
                        {
                            hand.gameObject.SetActive(false);
                            toolEarHighlight.SetActive(true);
                            _targetEarTime += Time.deltaTime;
                            otoscopeSource.Pause(false);

                            // EndStep sets actualStep to empty, so this check fires only once;
                            // later frames skip UpdateStep.
                            if (_targetEarTime > targetEarTime)
                            {
                                EndStep(actualStep);
                            }

                            // The icon drains as the timer grows: with targetEarTime 3 and 1.5 s
                            // done, the fill is 0.5.
                            iconEarFill.fillAmount = 1 - (_targetEarTime / targetEarTime);

                        }
                        else
                        {
                            otoscopeSource.Pause(true);
                            toolEarHighlight.SetActive(false);
                        }
                        // The tool is fully opaque while held and half transparent when released,
                        // through ToolActive.
                        ToolActive(toolEarSprite, true);
                    }
                    else
                    {
                        ToolActive(toolEarSprite, false);
                        toolEarHighlight.SetActive(false);
                        otoscopeSource.Pause(true);
                    }

                    break;

                case "heart":

                    if (Input.GetMouseButtonDown(0))
                    {
                        offsetTarget = (toolHeart.transform.position - targetHeart.transform.parent.position);
                        Vector3 tp = mousePos - offsetTarget;
                        tp.z = targetHeart.transform.position.z;
                        targetHeart.transform.position = tp;
                    }
                    if (Input.GetMouseButton(0))
                    {
                        Vector3 d = mousePos - prevMousePos;
                        d.z = 0;
                        toolHeart.transform.position += d;
                        Vector3 tp = toolHeart.transform.position;
                        tp.x = Mathf.Clamp(tp.x, -maxPos.x, maxPos.x);
                        tp.y = Mathf.Clamp(tp.y, -maxPos.y, maxPos.y);
                        toolHeart.transform.position = tp;

                        //comprobamos si el target esta en el area del raton si apretamos, se mueve el raton de sitio y suma el tiempo, pudiendo completar el paso
                        if (targetHeart.mouseIsOver)
                        {
                            hand.gameObject.SetActive(false);
                            heartbeatSource.Pause(false);
                            _targetHeartTime += Time.deltaTime;

                            if (_targetHeartTime > targetHeartTime)
                            {
                                EndStep(actualStep);
                            }

                            // The heartbeat line fills up as the icon drains, for example to 0.25
                            // and 0.75 after a quarter of targetHeartTime.
                            heartBeatLine.fillAmount = (_targetHeartTime / targetHeartTime);
                            iconHeartFill.fillAmount = 1 - (_targetHeartTime / targetHeartTime);
                        }
                        else
                        {
                            heartbeatSource.Pause(true);
                        }
                        ToolActive(toolHeartSprite, true);
                    }
                    else
                    {
                        heartbeatSource.Pause(true);
                        ToolActive(toolHeartSprite, false);

                    }


                    break;

                case "termometer":


                    //Para mover el termometro
                    if (Input.GetMouseButtonDown(0))
                    {
                        offsetTarget = (toolTermometer.transform.position - targetTermometer.transform.parent.position);
                        Vector3 tp = mousePos - offsetTarget;
                        tp.z = targetTermometer.transform.position.z;
                        targetTermometer.transform.position = tp;
                    }
                    if (Input.GetMouseButton(0))
                    {
                        Vector3 d = mousePos - prevMousePos;
                        d.z = 0;
                        toolTermometer.transform.position += d;
                        Vector3 tp = toolTermometer.transform.position;
                        tp.x = Mathf.Clamp(tp.x, -maxPos.x, maxPos.x);
                        tp.y = Mathf.Clamp(tp.y, -maxPos.y, maxPos.y);
                        toolTermometer.transform.position = tp;
                        // The thermometer sound runs whenever the tool is held, on or off the
                        // target; its pitch follows progress below.
                        termometerSource.Pause(false);

                        //comprobamos si el target esta en el area del raton si apretamos, se mueve el raton de sitio y suma el tiempo, pudiendo completar el paso
                        if (targetTermometer.mouseIsOver)
                        {
                            hand.gameObject.SetActive(false);
                            _targetTermometerTime += Time.deltaTime;
                            anim.SetBool("thermometer" , true);
                            if (_targetTermometerTime > targetTermometerTime)
                            {
                                EndStep(actualStep);
                            }


                        }
                        else
                        {
                            anim.SetBool("thermometer", false);
                            // Away from the target, progress drains at half speed and stops at 0.
                            // With targetTermometerTime 4, two seconds away cost one second.
                            _targetTermometerTime -= Time.deltaTime / 2;
                            _targetTermometerTime = Mathf.Max(0, _targetTermometerTime);
                        }

                        ToolActive(toolTermometerSprite, true);

                    }
                    else
                    {
                        ToolActive(toolTermometerSprite, false);
                        anim.SetBool("thermometer", false);
                        termometerSource.Pause(true);
                        _targetTermometerTime -= Time.deltaTime / 2;
                        _targetTermometerTime = Mathf.Max(0, _targetTermometerTime);
                    }

                    //Move mercury termometer height
                    float termometerSize = Mathf.Lerp(termometerMinSize, termometerMaxSize, _targetTermometerTime / targetTermometerTime);
                    // Mercury height, icon fill and sound pitch all follow the same 0–1 progress
                    // ratio, so they stay in sync even while progress drains.
                    termometerMercury.localScale = new Vector3(1,termometerSize,1);
                    iconTermometerFill.fillAmount = 1 - _targetTermometerTime / targetTermometerTime;
                    // Mathf.Lerp clamps its ratio to 0–1, so the pitch stays between minPitch and
                    // maxPitch.
                    termometerSource.source.pitch = Mathf.Lerp(minPitch, maxPitch, _targetTermometerTime / targetTermometerTime);

                    break;
                case "rays":


                    if (Input.GetMouseButtonDown(0))
                    {
                        offsetTarget = (toolRays.transform.position - targetRays.transform.parent.position);
                        Vector3 tp = mousePos - offsetTarget;
                        tp.z = targetRays.transform.position.z;
                        targetRays.transform.position = tp;
                    }
                    if (Input.GetMouseButton(0))
                    {
                        Vector3 d = mousePos - prevMousePos;
                        d.z = 0;
                        toolRays.transform.position += d;
                        Vector3 tp = toolRays.transform.position;
                        tp.x = Mathf.Clamp(tp.x, -maxPos.x, maxPos.x);
                        tp.y = Mathf.Clamp(tp.y, -maxPos.y, maxPos.y);
                        toolRays.transform.position = tp;

                        //comprobamos si el target esta en el area del raton si apretamos, se mueve el raton de sitio y suma el tiempo, pudiendo completar el paso
                        if (targetRays.mouseIsOver)
                        {
                            hand.gameObject.SetActive(false);
                            // Over the target the rays sound jumps to highPitch, and it returns to
                            // normalPitch when the tool leaves the target or is released.
                            raysSource.source.pitch = highPitch;
                            _targetRaysTime += Time.deltaTime;

                            if (_targetRaysTime > targetRaysTime)
                            {
                                EndStep(actualStep);
                            }
                            iconRaysFill.fillAmount = 1 - (_targetRaysTime / targetRaysTime);
                            // The three ray sprites fade in with progress, from the alpha of 0 set
                            // in StartStep to 1 at completion.
                            SetPsAlpha(_targetRaysTime / targetRaysTime);

                        }
                        else
                        {
                            raysSource.source.pitch = normalPitch;
                        }
                        ToolActive(toolRaysSprite, true);
                        // The mask object is shown only while the rays tool is held.
                        raysMaskObject.SetActive(true);
                    }
                    else
                    {
                        raysSource.source.pitch = normalPitch;
                        ToolActive(toolRaysSprite, false);
                        raysMaskObject.SetActive(false);
                    }

                    break;
                case "hands":

                    //Para hacer cosquillas

                    if (Input.GetMouseButton(0))
                    {
                        //comprobamos si el target esta en el area del raton si apretamos, se mueve el raton de sitio y suma el tiempo, pudiendo completar el paso
                        if (targetHands.mouseIsOver)
                        {
                            hand.gameObject.SetActive(false);
                            anim.SetBool("hands", true);
                            cosquillasSource.Pause(false);
                            _targetHandsTime += Time.deltaTime;

                            if (_targetHandsTime > targetHandsTime)
                            {
                                EndStep(actualStep);
                            }

                            iconHandsFill.fillAmount = 1 - (_targetHandsTime / targetHandsTime);
                        }
                        else
                        {
                            anim.SetBool("hands", false);
                            cosquillasSource.Pause(true);
                        }
                    }
                    else
                    {
                        anim.SetBool("hands", false);
                        cosquillasSource.Pause(true);
                    }
                    break;
                default:
                    Debug.LogError("WTF is this step? " + step);
                    break;
            }

        }
        /// <summary>
        /// Finishes a step: it calls the base Answer(true), bursts stars at the mouse's world
        /// position and plays Happy. It then hides the step's tool and target, clears actualStep
        /// and stops the step's sound. One second later it dims the icon and starts the next step
        /// in the fixed order ear, heart, termometer, rays, hands; after hands it calls End(true)
        /// two seconds later.
        /// </summary>
        public void EndStep(string step)
        {
            Debug.Log("EndStep: " + step);
			Answer(true);
            Wallet.instance.StarsExplosion(42, cam.ScreenToWorldPoint( Input.mousePosition));
            anim.Play("Happy");
            switch (step)
            {
                case "ear":

                    toolEar.SetActive(false);
                    targetEar.gameObject.SetActive(false);
                    // Clearing the step here stops UpdateStep from running during the delay before
                    // the next step starts.
                    actualStep = string.Empty;
                    ManagerSound.StopSound(otoscopeSource);

                    StartCoroutine(Utils.ActionRoutine(1, () => { IconActive(iconEar, false); StartStep("heart"); }));

                    break;
                case "heart":

                    toolHeart.SetActive(false);
                    targetHeart.gameObject.SetActive(false);
                    actualStep = string.Empty;
                    ManagerSound.StopSound(heartbeatSource);

                    // The heartbeat line stays visible until the next step begins.
                    StartCoroutine(Utils.ActionRoutine(1, () => { IconActive(iconHeart, false); heartBeatObject.SetActive(false); StartStep("termometer"); }));



                    break;

                case "termometer":


                    toolTermometer.SetActive(false);
                    targetTermometer.gameObject.SetActive(false);
                    actualStep = string.Empty;
                    anim.SetBool("thermometer", false);
                    ManagerSound.StopSound(termometerSource);

                    StartCoroutine(Utils.ActionRoutine(1, () => { IconActive(iconTermometer, false); StartStep("rays"); }));



                    break;

                case "rays":

                    toolRays.SetActive(false);
                    targetRays.gameObject.SetActive(false);
                    actualStep = string.Empty;
                    ManagerSound.StopSound(raysSource);

                    StartCoroutine(Utils.ActionRoutine(1, () => { IconActive(iconRays, false); StartStep("hands"); }));



                    break;

                case "hands":

                    targetHands.gameObject.SetActive(false);
                    actualStep = string.Empty;
                    IconActive(iconHands, false);
                    anim.SetBool("hands", false);
                    ManagerSound.StopSound(cosquillasSource);
                    Debug.Log("YOU WIN!");

                    // Hands is the last step, so no StartStep follows; the level ends after two
                    // seconds.
                    StartCoroutine(Utils.ActionRoutine(2, () => { End(true); }));

                    break;
                default:
                    Debug.LogError("WTF is this step? " + step);
                    break;
            }
        }



        /// <summary>
        /// Shows an icon as active (alpha 1) or inactive (alpha 0.5). It applies the same color,
        /// RGB included, to the Image on the icon's second child, so every icon needs at least two
        /// children with an Image at index 1.
        /// </summary>
        void IconActive (Image i, bool b)
        {
            Color c = i.color;
            c.a = b ? 1 : 0.5f;
            i.color = c;
            i.transform.GetChild(1).GetComponent<Image>().color = c;
        }


        /// <summary>
        /// Same full or half alpha rule as IconActive, applied to a tool sprite.
        /// </summary>
        void ToolActive (SpriteRenderer s, bool b)
        {
            Color c = s.color;
            c.a = b ? 1 : 0.5f;
            s.color = c;
        }

        /// <summary>
        /// Takes p1's color with the given alpha and assigns it to all three ray sprites, so p2 and
        /// p3 also take p1's RGB.
        /// </summary>
        void SetPsAlpha (float a)
        {
            var pmain = p1.color;
            pmain.a = a;
            p1.color = p2.color = p3.color = pmain;
        }



    }
}
