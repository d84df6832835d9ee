// Replacement for the third-party iTween Unity script (not served here), written from the game's calls:
// Hash, MoveTo and ScaleTo with position / x / speed / time / easetype / oncomplete / oncompletetarget, and Stop.
// A tween is a component on its target that advances each frame in scaled time.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeOutExpo }

	private bool _scale;
	private Vector3 _from, _to;
	private float _duration, _elapsed;
	private EaseType _ease;
	private string _onComplete;
	private GameObject _onCompleteTarget;

	public static Hashtable Hash (params object[] args)
	{
		Hashtable table = new Hashtable ();
		for ( int i = 0; i < args.Length; i += 2 )
			table [args [i]] = args [i + 1];
		return table;
	}

	public static void MoveTo (GameObject target, Hashtable args) { Launch (target, args, false); }

	public static void ScaleTo (GameObject target, Hashtable args) { Launch (target, args, true); }

	public static void Stop (GameObject target)
	{
		foreach ( iTween tween in target.GetComponents<iTween> () )
			Destroy (tween);
	}

	/// <summary>A new tween of a kind replaces the one of that kind already running on the target.</summary>
	static void Launch (GameObject target, Hashtable args, bool scale)
	{
		foreach ( iTween old in target.GetComponents<iTween> () )
			if ( old._scale == scale )
				Destroy (old);
		iTween tween = target.AddComponent<iTween> ();
		tween._scale = scale;
		tween._from = scale ? target.transform.localScale : target.transform.position;
		tween._to = args.ContainsKey ("position") ? (Vector3)args ["position"] : tween._from;
		if ( args.ContainsKey ("x") )
			tween._to.x = Convert.ToSingle (args ["x"]);
		// iTween's default: one second, easing out exponentially.
		tween._duration = args.ContainsKey ("speed") ? Vector3.Distance (tween._from, tween._to) / Convert.ToSingle (args ["speed"])
			: args.ContainsKey ("time") ? Convert.ToSingle (args ["time"]) : 1f;
		tween._ease = args.ContainsKey ("easetype") ? (EaseType)args ["easetype"] : EaseType.easeOutExpo;
		tween._onComplete = args ["oncomplete"] as string;
		tween._onCompleteTarget = args.ContainsKey ("oncompletetarget") ? (GameObject)args ["oncompletetarget"] : target;
	}

	void Update ()
	{
		_elapsed += Time.deltaTime;
		float t = _duration <= 0 ? 1 : Mathf.Clamp01 (_elapsed / _duration);
		float e = _ease == EaseType.easeInQuad ? t * t
			: _ease == EaseType.easeOutQuad ? t * (2 - t)
			: _ease == EaseType.easeOutExpo ? (t >= 1 ? 1 : 1 - (float)Math.Pow (2, -10 * t))
			: t;
		Vector3 v = _from + (_to - _from) * e;
		if ( _scale )
			transform.localScale = v;
		else
			transform.position = v;
		if ( t >= 1 ) {
			Destroy (this);
			if ( _onComplete != null )
				_onCompleteTarget.SendMessage (_onComplete);
		}
	}
}
