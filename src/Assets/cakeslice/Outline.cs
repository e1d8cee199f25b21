/*
 * Registers its object with each camera's OutlineEffect while enabled and removes it when
 * disabled, so toggling enabled, as MiniMapGenerator does, turns the outline on or off. Awake
 * caches the required Renderer and sets originalLayer to 11.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cakeslice
{
	[RequireComponent(typeof(Renderer))]
	public class Outline : MonoBehaviour
	{
		public Renderer Renderer { get; private set; }

		public int color;
		[HideInInspector]
		public int originalLayer;
		[HideInInspector]
		public Material[] originalMaterials;
		public bool eraseRenderer;

		void Awake()
		{
			originalLayer = 11;
			Renderer = GetComponent<Renderer>();
		}

		void OnEnable()
		{
			IEnumerable<OutlineEffect> effects = Camera.allCameras.Select(c => c.GetComponent<OutlineEffect>()).Where(e => e != null);

			foreach (var effect in effects)
				effect.AddOutline(this);
		}

		void OnDisable()
		{
			IEnumerable<OutlineEffect> effects = Camera.allCameras.Select(c => c.GetComponent<OutlineEffect>()).Where(e => e != null);

			foreach (var effect in effects)
				effect.RemoveOutline(this);
		}
	}
}
