// Does the engine's part for PlayerFootsteps: builds the scene, fills the Inspector fields, sets
// input and frame time, calls Start once and Update each frame. Prints what the AudioSource played.
using UnityEngine;

GameObject ground = new GameObject { tag = "Grass" };
ground.AddComponent<BoxCollider>().size = new Vector3(10, 0.2f, 10);

GameObject player = new GameObject();
player.transform.position = new Vector3(0, 1, 0);
player.AddComponent<CharacterController>();
PlayerFootsteps footsteps = player.AddComponent<PlayerFootsteps>();
footsteps.FootstepAudioSource = player.AddComponent<AudioSource>();
footsteps.DefaultLeg1FootStep = new AudioClip { name = "DefaultLeft" };
footsteps.DefaultLeg2FootStep = new AudioClip { name = "DefaultRight" };
footsteps.UseTerrainFootsteps = false;
footsteps.TerrainFootsteps = new AudioClip[0];
footsteps.UseTagDependantSounds = true;
footsteps.FootstepTags = new[] { "Grass" };
footsteps.Leg1Footsteps = new[] { new AudioClip { name = "GrassLeft" } };
footsteps.Leg2Footsteps = new[] { new AudioClip { name = "GrassRight" } };

footsteps.Start();
Input.Axes["Vertical"] = 1;
Time.deltaTime = 0.1f;
for (int frame = 0; frame < 25; frame++) footsteps.Update();
