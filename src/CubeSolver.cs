/*
 * Solves a facelet string with the min2phase Search class and reports through a callback. A solved
 * string short-circuits with AlreadySolved, an "Error" result gives SolutionError, and a found
 * solution is converted from HTM to QTM notation and wrapped in a CubeClip. Init runs Search.Init
 * as one coroutine step.
 */
using cs.min2phase;
using MagicCubeCommon;
using System;
using System.Collections;
using UnityEngine;

public static class CubeSolver {
	
	public delegate void CubeSolutionDelegate(CubeClip clip, CubeSolutionStatus status);

	const int SOLVE_TIME_MIN = 200;
	const int SOLVE_TIME_MAX = 60000;

	public static void SolveCube (string facelets, CubeSolutionDelegate onComplete) {
		// Empty input only logs; onComplete is never called.
		if (string.IsNullOrEmpty (facelets)) {
			Debug.LogError ("The facet cube is null or empty!");
			return;
		}
		if (facelets.Equals ("UUUUUUUUURRRRRRRRRFFFFFFFFFDDDDDDDDDLLLLLLLLLBBBBBBBBB")) {
			if (onComplete != null) {
				onComplete (null, CubeSolutionStatus.AlreadySolved);
			}
			return;
		}

		String result = _search.Solution (facelets, 24, SOLVE_TIME_MAX, SOLVE_TIME_MIN, 8);
		if (result.StartsWith ("Error", StringComparison.Ordinal)) {
			Debug.LogError ("Kociemba solution error: " + result);
			if (onComplete != null) {
				onComplete (null, CubeSolutionStatus.SolutionError);
			}
		} else if (onComplete != null) {
			CubeClip clip = new CubeClip ();
			clip.Init (CubeClip.ConvertHtmStringToQtmString (result));
			onComplete (clip, CubeSolutionStatus.SolutionFound);
		}
	}
	
	static readonly Search _search = new Search ();

	public static IEnumerator Init () {
		Search.Init ();
		yield return null;
	}

	public static bool IsInited () {
		return Search.IsInited ();
	}
}
