/*
 * Maps physic materials to sets of footstep, landing and slide sounds and footstep particle
 * materials through static lookups. Any script can then ask what to play for the surface it
 * touched. Awake fills the shared table from the inspector list, and the first entry serves as the
 * default for a null or unknown material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Norreno Studios/Utils/Material Impact Manager")]
public class MaterialImpactManager : MonoBehaviour
{
	[Serializable]
	public class MaterialImpact
	{
		public PhysicMaterial physicMaterial;

		public AudioClip[] playerFootstepSounds;

		public AudioClip[] playerLandingSounds;

		public AudioClip[] playerSlideSounds;

		public Material[] playerFootstepParticleMaterial;
	}

	public PhysicMaterial waterMaterial;

	public MaterialImpact[] materials;

	private static Dictionary<string, MaterialImpact> _dict;

	private static MaterialImpact _defaultMat;

	private static PhysicMaterial _waterMat;

	private void Awake()
	{
		_waterMat = this.waterMaterial;
		_defaultMat = this.materials[0];
		// Static state is replaced by whichever instance runs Awake last.
		_dict = new Dictionary<string, MaterialImpact>();
		for (int i = 0; i < this.materials.Length; i++)
		{
			// Keys carry Unity's " (Instance)" suffix so they match the names of per-collider
			// material copies. Two entries with the same material make Add throw.
			_dict.Add(this.materials[i].physicMaterial.name + " (Instance)", this.materials[i]);
		}
	}

	public static string GetWaterPhysicMaterialName()
	{
		return _waterMat.name;
	}

	public static AudioClip GetPlayerFootstepSound(PhysicMaterial mat)
	{
		MaterialImpact materialImpact = GetMaterialImpact(mat);
		return GetRandomSoundFromArray(materialImpact.playerFootstepSounds);
	}

	public static AudioClip GetPlayerLandingSound(PhysicMaterial mat)
	{
		MaterialImpact materialImpact = GetMaterialImpact(mat);
		return GetRandomSoundFromArray(materialImpact.playerLandingSounds);
	}

	public static AudioClip GetPlayerSlideSound(PhysicMaterial mat)
	{
		MaterialImpact materialImpact = GetMaterialImpact(mat);
		return GetRandomSoundFromArray(materialImpact.playerSlideSounds);
	}

	public static Material GetPlayerFootstepParticleMaterial(PhysicMaterial mat)
	{
		MaterialImpact materialImpact = GetMaterialImpact(mat);
		return GetRandomMaterialFromArray(materialImpact.playerFootstepParticleMaterial);
	}

	public static MaterialImpact GetMaterialImpact(PhysicMaterial mat)
	{
		if (mat && _dict.ContainsKey(mat.name))
		{
			return _dict[mat.name];
		}
		return _defaultMat;
	}

	private static AudioClip GetRandomSoundFromArray(AudioClip[] audioClipArray)
	{
		// Range with int bounds excludes Length, so 4 clips give indexes 0 to 3; an empty array
		// gives null.
		if (audioClipArray.Length > 0)
		{
			return audioClipArray[UnityEngine.Random.Range(0, audioClipArray.Length)];
		}
		return null;
	}

	private static Material GetRandomMaterialFromArray(Material[] matArray)
	{
		if (matArray.Length > 0)
		{
			return matArray[UnityEngine.Random.Range(0, matArray.Length)];
		}
		return null;
	}
}
