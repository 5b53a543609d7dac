/*
 * Plays footstep sounds as the player moves. Update adds to a step counter while movement input is
 * held and calls Footstep each time the counter reaches StepLength. Footstep casts a ray down,
 * matches the hit collider's tag against FootstepTags to pick a clip, and uses the Leg field to
 * alternate between the two legs' clip sets. StartupCheck runs once from Start and turns off modes
 * whose settings conflict, so Footstep's array indexing relies on it having run first. Ground
 * tagged "Terrain" can add a random clip from its own array.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(CharacterController))]
public class PlayerFootsteps : MonoBehaviour
{
    private CharacterController Controller;

    private RaycastHit FootstepHit;

    /// <summary>
    /// World-space down direction of this transform, computed once in Start; rotating the object
    /// later does not change the ray direction.
    /// </summary>
    private Vector3 RayDown;

    /// <summary>
    /// Which leg steps next: 0 selects the Leg1 and DefaultLeg1 clips, 1 selects the Leg2 and
    /// DefaultLeg2 clips. Footstep flips it after every step.
    /// </summary>
    private int Leg;

    /// <summary>
    /// Position reached in FootstepTags during a single-origin scan in Footstep; reset to 0 once
    /// the scan ends.
    /// </summary>
    private int TagIndex;

    /// <summary>
    /// Per-leg counterparts of TagIndex for dual leg mode, each reset to 0 after its leg's scan.
    /// </summary>
    private int FirstLegTagIndex;

    private int SecondLegTagIndex;

    private int CheckTagIndex;

    /// <summary>
    /// Amount CurStepLength grows per second while movement input is held; with Speed 2 and
    /// StepLength 1 a footstep fires about every 0.5 seconds of movement.
    /// </summary>
    public float Speed = 2f;

    public float StepLength = 1f;

    /// <summary>
    /// Maximum ray distance below the origin; ground farther away gives no hit, so no tag or
    /// terrain sound is chosen.
    /// </summary>
    public float LegLength = 1.5f;

    public Transform FirstLeg;

    public Transform SecondLeg;

    /// <summary>
    /// Step progress since the last footstep, compared with StepLength in Update and set back to 0
    /// by Footstep.
    /// </summary>
    private float CurStepLength;

    public AudioClip DefaultLeg1FootStep;

    public AudioClip DefaultLeg2FootStep;

    /// <summary>
    /// Not fetched in Start, so it has to be assigned in the Inspector before any footstep plays.
    /// </summary>
    public AudioSource FootstepAudioSource;

    public bool UseTerrainFootsteps = true;

    public AudioClip[] TerrainFootsteps;

    public bool UseTagDependantSounds;

    public bool UseDualLegMode;

    /// <summary>
    /// Clips indexed by the position of the matching tag in FootstepTags, so element i belongs to
    /// FootstepTags[i]; StartupCheck turns tag sounds off when either array is shorter than
    /// FootstepTags.
    /// </summary>
    public AudioClip[] Leg1Footsteps;

    public AudioClip[] Leg2Footsteps;

    public string[] FootstepTags;

    public virtual void Start()
    {
        Controller = (CharacterController)GetComponent(typeof(CharacterController));
        RayDown = transform.TransformDirection(Vector3.down);
        StartupCheck();
    }

    public virtual void Update()
    {
        // The check runs before accumulating, so a step fires on the frame after the counter
        // reaches StepLength; equality already counts as reached.
        if (!(CurStepLength < StepLength)) Footstep();
        // Only nonzero input adds progress; standing still keeps the partial count until movement
        // resumes.
        if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0) CurStepLength += Speed * Time.deltaTime;
        // While Jump is held the audio source is stopped on every frame.
        if (Input.GetButton("Jump")) FootstepAudioSource.Stop();
    }

    public virtual void StartupCheck()
    {
        // Footstep only reaches the dual-leg branch from inside the tag-dependent block, so dual
        // mode without tag sounds would have no effect.
        if (UseDualLegMode && !UseTagDependantSounds)
        {
            Debug.LogWarning("Dual Leg Mode is on but Tag Dependant Sounds is off. Dual Leg Mode won´t do anything. DISABLING.");
            UseDualLegMode = false;
        }

        // With StepLength 0 or less, Update's check is true on every frame and a footstep plays
        // each frame.
        if (!(StepLength > 0)) Debug.LogWarning("Variable StepLength is smaller or equal to zero - Easy Footsteps will not work correctly");

        if (UseDualLegMode)
        {
            if (FirstLeg == null)
            {
                Debug.LogError("Dual Leg Mode is enabled but one of leg transforms are not assigned. This can cause a nullreferenceexception");
                UseDualLegMode = false;
                Debug.LogError("Dual Leg Mode automatically disabled, check log why!");
            }

            if (SecondLeg == null)
            {
                Debug.LogError("Dual Leg Mode is enabled but one of leg transforms are not assigned. This can cause a nullreferenceexception");
                UseDualLegMode = false;
                Debug.LogError("Dual Leg Mode automatically disabled, check log why!");
            }
        }

        if (DefaultLeg1FootStep == null) Debug.LogError("One of the default footsteps are not assigned, Easy Footsteps will not work correctly!");
        if (DefaultLeg2FootStep == null) Debug.LogError("One of the default footsteps are not assigned, Easy Footsteps will not work correctly!");
        // These length checks must come before the tag loop: they turn tag sounds off when
        // FootstepTags is longer than a clip array, which keeps the loop's indexing of
        // Leg1Footsteps and Leg2Footsteps in range.
        if (FootstepTags.Length > Leg1Footsteps.Length)
        {
            Debug.LogError("There are more FootstepTags than Leg1Footsteps!");
            Debug.LogError("Disabling Tag Based Footsteps and Dual Leg Mode, check log why!");
            UseTagDependantSounds = false;
            UseDualLegMode = false;
        }

        if (FootstepTags.Length > Leg2Footsteps.Length)
        {
            Debug.LogError("There are more FootstepTags than Leg2Footsteps!");
            Debug.LogError("Disabling Tag Based Footsteps and Dual Leg Mode, check log why!");
            UseTagDependantSounds = false;
            UseDualLegMode = false;
        }

        if (UseTagDependantSounds)
        {
            // CheckTagIndex is the index matching the current tag. It is reset afterwards so
            // another call starts again at element 0.
            foreach (string FootstepTag in FootstepTags)
            {
                if (Leg1Footsteps[CheckTagIndex] == null) Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Missing footstep sound for ", FootstepTag), " in Leg 1 footsteps, Element "), CheckTagIndex));
                if (Leg2Footsteps[CheckTagIndex] == null) Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Missing footstep sound for ", FootstepTag), " in Leg 2 footsteps, Element "), CheckTagIndex));
                // The loop keeps going after tag sounds are turned off, so every faulty element is
                // still logged.
                if (FootstepTag == string.Empty)
                {
                    Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Easy Footsteps - Tag name empty, Element ", CheckTagIndex), ". This is crtical!"));
                    Debug.LogError("Disabling Tag Dependant Sounds - falling back to default only, check log why!");
                    UseTagDependantSounds = false;
                }

                // Ground tagged "Terrain" is handled by the terrain pass in Footstep, so this tag
                // conflicts with it and terrain sounds are turned off instead.
                if (FootstepTag == "Terrain" && UseTerrainFootsteps)
                {
                    Debug.LogError("Dont add Terrain to tags if  Terrain Footsteps are enabled.");
                    Debug.LogError("Disabling Terrain Footsteps - check log why!");
                    UseTerrainFootsteps = false;
                }

                CheckTagIndex++;
            }

            CheckTagIndex = 0;
        }

        // Footstep picks a terrain clip with Random.Range over this array, which needs at least
        // one element.
        if (UseTerrainFootsteps && TerrainFootsteps.Length == 0)
        {
            Debug.LogError("Terrain Footsteps are on but no sounds are assigned.");
            Debug.LogError("Disabling Terrain Footsteps - check log why!");
            UseTerrainFootsteps = false;
        }
    }

    public virtual void Footstep()
    {
        if (UseTagDependantSounds)
        {
            if (!UseDualLegMode)
            {
                // Each tag repeats the same downward cast. Example: tags {"Wood","Metal"} over a
                // Metal collider: at index 0 there is no match, at index 1 there is a match, and
                // leg 0 plays Leg1Footsteps[1].
                foreach (string FootstepTag in FootstepTags)
                    if (Physics.Raycast(transform.position, RayDown, out FootstepHit, LegLength))
                    {
                        Debug.DrawRay(transform.position, RayDown, Color.green, 2);
                        if (!RuntimeServices.EqualityOperator(FootstepHit, null))
                        {
                            if (FootstepHit.collider.tag == FootstepTag)
                            {
                                // Leg only holds 0 or 1, so exactly one of these two branches
                                // plays.
                                if (Leg == 0)
                                {
                                    FootstepAudioSource.Stop();
                                    FootstepAudioSource.PlayOneShot(Leg1Footsteps[TagIndex]);
                                    Debug.Log("Playing sound!");
                                }

                                if (Leg == 1)
                                {
                                    FootstepAudioSource.Stop();
                                    FootstepAudioSource.PlayOneShot(Leg2Footsteps[TagIndex]);
                                    Debug.Log("Playing sound!");
                                }
                            }
                            else if (FootstepHit.collider.tag == "Untagged" || Input.GetButton("Jump"))
                            {
                                // Reached on a non-matching tag when the ground is Untagged or
                                // Jump is held. It can run once per tag in FootstepTags, and Stop
                                // is called before each clip.
                                if (Leg == 0)
                                {
                                    FootstepAudioSource.Stop();
                                    FootstepAudioSource.PlayOneShot(DefaultLeg1FootStep);
                                }

                                if (Leg == 1)
                                {
                                    FootstepAudioSource.Stop();
                                    FootstepAudioSource.PlayOneShot(DefaultLeg2FootStep);
                                }
                            }

                            // TagIndex advances once per tag, and only on a hit, so it stays equal
                            // to the index of the current tag in FootstepTags. The clip arrays
                            // must line up with FootstepTags by position.
                            TagIndex++;
                        }
                    }

                TagIndex = 0;
            }

            // Casts from the transform of the leg that is stepping instead of from the body
            // origin; Leg does not change inside this block, so only one leg's scan runs per
            // footstep.
            if (UseDualLegMode)
            {
                if (Leg == 0)
                {
                    // The first leg scans with FirstLegTagIndex and plays Leg1Footsteps, falling
                    // back to DefaultLeg1FootStep on Untagged ground.
                    foreach (string FootstepTag in FootstepTags)
                        if (Physics.Raycast(FirstLeg.position, RayDown, out FootstepHit, LegLength))
                        {
                            Debug.DrawRay(FirstLeg.position, RayDown, Color.green, 2);
                            if (!RuntimeServices.EqualityOperator(FootstepHit, null))
                                if (FootstepHit.collider.tag == FootstepTag)
                                {
                                    if (Leg == 0)
                                    {
                                        FootstepAudioSource.Stop();
                                        FootstepAudioSource.PlayOneShot(Leg1Footsteps[FirstLegTagIndex]);
                                    }
                                }
                                else
                                {
                                    // Unlike the single-origin scan, holding Jump does not select
                                    // the default clip here.
                                    if (FootstepHit.collider.tag == "Untagged" && Leg == 0)
                                    {
                                        FootstepAudioSource.Stop();
                                        FootstepAudioSource.PlayOneShot(DefaultLeg1FootStep);
                                    }
                                }

                            // Advances on every hit, whether or not the tag matched, so it tracks
                            // the current tag's position in FootstepTags.
                            FirstLegTagIndex++;
                        }

                    FirstLegTagIndex = 0;
                }

                if (Leg == 1)
                {
                    // The second leg repeats the first leg's scan using SecondLegTagIndex,
                    // Leg2Footsteps and DefaultLeg2FootStep.
                    foreach (string FootstepTag in FootstepTags)
                        if (Physics.Raycast(SecondLeg.position, RayDown, out FootstepHit, LegLength))
                        {
                            Debug.DrawRay(SecondLeg.position, RayDown, Color.green, 2);
                            if (!RuntimeServices.EqualityOperator(FootstepHit, null))
                                if (FootstepHit.collider.tag == FootstepTag)
                                {
                                    if (Leg == 1)
                                    {
                                        FootstepAudioSource.Stop();
                                        FootstepAudioSource.PlayOneShot(Leg2Footsteps[SecondLegTagIndex]);
                                    }
                                }
                                else
                                {
                                    if (FootstepHit.collider.tag == "Untagged" && Leg == 1)
                                    {
                                        FootstepAudioSource.Stop();
                                        FootstepAudioSource.PlayOneShot(DefaultLeg2FootStep);
                                    }
                                }

                            SecondLegTagIndex++;
                        }

                    SecondLegTagIndex = 0;
                }
            }
        }

        // Runs whatever the tag mode and without calling Stop first, so a terrain clip can play
        // over a clip chosen above. Random.Range with int arguments excludes the upper bound,
        // giving an index from 0 to Length-1.
        if (UseTerrainFootsteps && Physics.Raycast(transform.position, RayDown, out FootstepHit, LegLength) && FootstepHit.collider.tag == "Terrain") FootstepAudioSource.PlayOneShot(TerrainFootsteps[UnityEngine.Random.Range(0, TerrainFootsteps.Length)]);

        // Without tag sounds the leg's default clip plays on every step, whatever surface is
        // below.
        if (!UseTagDependantSounds)
        {
            if (Leg == 0) FootstepAudioSource.PlayOneShot(DefaultLeg1FootStep);
            if (Leg == 1) FootstepAudioSource.PlayOneShot(DefaultLeg2FootStep);
        }

        // Resetting the counter and flipping Leg here means the next step starts counting from
        // zero and uses the other leg's clips.
        CurStepLength = 0;
        if (Leg == 0) Leg = 1;
        else Leg = 0;
    }

    public virtual void Main()
    {
    }
}
