/*
 * Caches the Transform on first read; subclasses may replace it through the protected setter.
 */
using UnityEngine;

public class SOPixelPerfectAbstract : MonoBehaviour 
{
	private Transform _singleTransform;
	public Transform singleTransform{
		get{
			if (_singleTransform == null) {
				_singleTransform = transform;
			}
			return _singleTransform;
		} protected set {
			_singleTransform = value;
		}
	}
}
