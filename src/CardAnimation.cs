/*
 * Plays an Animator-driven card sequence. Cards are snapped instantly onto the element transforms,
 * an Image on the same object is enabled for the duration, and the "Show" trigger starts the
 * animation, while "Next" with a bool parameter continues to branching states. OnAnimationDone
 * disables that Image and raises OnAnimationFinished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class CardAnimation : MonoBehaviour {

	[SerializeField]
	private Transform[] elements;

	public UnityEvent OnAnimationStarted;
	public UnityEvent OnAnimationFinished;

	public bool PlayWhenEnabled;

	private Animator animator;
	private Image blockingImage;

	/// <summary>
	/// Most cards PlayAnimationForCards can place, since cards[i] goes to elements[i].
	/// </summary>
	public int CardsNeeded { get { return elements.Length; } }

	void Start() {
		this.animator = GetComponent<Animator>();
		this.blockingImage = GetComponent<Image>();
	}

	void OnEnable() {
		this.animator = GetComponent<Animator>();
		this.blockingImage = GetComponent<Image>();
		if (PlayWhenEnabled) {
			PlayAnimationForCards(null);
		}
	}

	public void PlayAnimationForCards(GameObject[] cards) {
		if (blockingImage != null) {
			blockingImage.enabled = true;
		}

		if (cards == null) {
			OnAnimationStarted.Invoke();
			this.animator.SetTrigger("Show");
		} else {
			for (int i = 0; i < cards.Length; i++) {
				iTween.Stop(cards[i]);

				cards[i].GetComponent<Card>().SnapToObject(elements[i], Vector3.zero, 0);
			}
			OnAnimationStarted.Invoke();
			// WaitForSeconds(0) still yields, so "Show" is set at least one frame later, after the
			// snaps.
			StartCoroutine(WaitForSnapping(0));
		}

	}

	public void ContinueWithCondition(string boolParamName, bool condition) {
		this.animator.SetTrigger("Next");
		this.animator.SetBool(boolParamName, condition);
	}

	private void OnAnimationDone() {
		if (blockingImage != null) {
			blockingImage.enabled = false;
		}
		OnAnimationFinished.Invoke();
	}

	IEnumerator WaitForSnapping(float time) {
		yield return new WaitForSeconds(time);
		this.animator.SetTrigger("Show");
	}
}
