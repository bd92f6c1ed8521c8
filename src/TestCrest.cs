/*
 * Every 0.1 seconds, gives the UITexture material random colours for its three template colour
 * properties, then disables the texture for one frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class TestCrest : MonoBehaviour
{
	UITexture uiTexture;
	Material materialRef;
	Material[] materials;

	int currentIndex;

	IEnumerator Start()
	{
		uiTexture = GetComponent<UITexture>();

		// The loop has no exit, so it runs until the object is disabled or destroyed.
		while(true)
		{
			uiTexture.material.SetColor("_ColorTemplate1", new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f)));
			uiTexture.material.SetColor("_ColorTemplate2", new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f)));
			uiTexture.material.SetColor("_ColorTemplate3", new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f)));

			// This runs as a separate coroutine, so the loop doesn't wait for it to finish.
			StartCoroutine(WaitForActivate());

			yield return new WaitForSeconds(0.1f);
		}
	}

	void Update()
	{

	}

	IEnumerator WaitForActivate()
	{
		uiTexture.enabled = false;

		// The texture stays disabled until the next frame.
		yield return null;

		uiTexture.enabled = true;
	}
}
