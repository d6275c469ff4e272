/*
 * Counts attacks into a combo that drops to zero after more than interval seconds without an
 * attack or on OnHit, and keeps the highest combo until OnStartStage resets both.
 */
using UnityEngine;

public class ComboManager : SingletonMonoBehaviour<ComboManager> {
	int _currentCombo = 0;
	public int currentCombo {
		get {
			return _currentCombo;
		}
	}

	int _maxCombo = 0;
	public int maxCombo {
		get {
			return _maxCombo;
		}
	}

	public float interval = 1.5f;
	float lastTime = 5;

	public override void Init() {
		DontDestroyOnLoad(gameObject);
	}

	void Update() {
		if(lastTime > interval) {
			_currentCombo = 0;
		} else {
			lastTime += Time.deltaTime;
		}
	}

	public int OnAttack() {
		_currentCombo++;

		lastTime = 0;

		if(_currentCombo > _maxCombo) {
			_maxCombo = _currentCombo;
		}

		return _currentCombo;
	}

	public void OnHit() {
		_currentCombo = 0;

		// Past interval, so Update stops advancing the timer and holds the combo at zero.
		lastTime = interval + 1;
	}

	public void OnStartStage() {
		_currentCombo = 0;
		_maxCombo = 0;

		lastTime = 5;
	}
}
