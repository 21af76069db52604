/*
 * Drives one cannon orb of a larger enemy. Once revealed it plays an opening sprite animation,
 * then loops its open frames, becomes hittable and fires timed bursts of radial bullet volleys.
 * Hits are scaled by the shared DamageCircle, add to the player's overdrive and show a health bar
 * that fades out while health stays above a threshold. At zero health it awards score and a
 * radius-based bonus, spawns an explosion, reports its name to the parent EnemyType5 and destroys
 * itself, and flags keep each reward to one time.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrbCannon : MonoBehaviour {

	[SerializeField] GameObject explosion;
	[SerializeField] Sprite[] orbSprites;
	[SerializeField] CircleCollider2D circleCollider2D;
	[SerializeField] AudioClip damageClip;
	[SerializeField] AudioClip fireBulletClip;
	AudioSource audioSource;

	AudioManager audioManager;
	UIController uiController;
	SpriteRenderer spriteRenderer;

	/// <summary>
	/// Countdown subtracts deltaTime times this from a cooldown of 1, so while revealed a new
	/// sprite frame shows about every 0.04 seconds.
	/// </summary>
	float animationRate = 25f;
	const float defaultAnimCooldown = 1f;
	float animCooldown;
	/// <summary>
	/// Frame the animation wraps back to after passing the last sprite, so frames 12 through the
	/// end loop; orbSprites needs more than 12 entries.
	/// </summary>
	const int openIndex = 12;
	int index;

	const float powerHitValue = 0.025f;
	const float powerValue = 45f;
	const int scoreValue = 9000;
	[SerializeField] GameObject points;
	TextMesh pointsText;

	[SerializeField] DamageCircle damageCircle;
	const float defaultMaxHealth = 9000f;
	float currentHealth;
	[SerializeField] GameObject enemyBullet1;
	EnemyBullet1 bullet1;
	[SerializeField] ParticleSystem damageParticles;
	[SerializeField] GameObject laserBeam;

	[SerializeField] GameObject healthBar;
	[SerializeField] GameObject enemyHealthMask;
	[SerializeField] GameObject enemyHealthBorder;
	float timeSinceTakingDamage;
	float healthFadeRate = 0.85f;
	float fadeLerpFraction;
	/// <summary>
	/// A third of the 9000 maximum health; at or below it the health bars stop fading and stay
	/// visible.
	/// </summary>
	float alwaysVisibleThreshold = 2970f;
	float timeUntilFade = 1f;
	float healthRate = 10f;
	Color defaultHealthColor = Color.red;
	Color defaultMaskColor = Color.black;
	Color defaultBorderColor = Color.white;

	const float defaultTimeBetweenSpread = 1.5f;
	const float longTimeBetweenSpread = 7f;
	const float maxTimeBetweenSpread = 10f;
	const float minTimeBetweenSpread = 5f;
	float timeBetweenSpreadShots;
	float remainingTimeUntilSpread;
	const float leftMostAngle = 190f;
	int spreadShotsFired;
	int maxSpreadBurstCount = 3;
	float spreadWidth = 180f / 10f;
	int spreadLength = 30;
	int spreadShotTimes = 2;

	bool pointsAdded;
	bool powerAdded;
	bool explosionSpawned;
	bool volumeUpdated;
	bool canDamage;
	bool reveal;
	bool orbDestroyed;

	// Use this for initialization
	void Start () {
		// Untagged until the opening animation finishes. The bars start fully clear because
		// FadeHealthBars(true) pushes the fade fraction past 1.
		gameObject.tag = "Untagged";
		spriteRenderer = GetComponent<SpriteRenderer>();
		animCooldown = defaultAnimCooldown;
		audioSource = GetComponent<AudioSource>();

		currentHealth = defaultMaxHealth;
		uiController = GameObject.Find("HUD").GetComponent<UIController>();
		audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
		audioSource.volume = audioManager.GetSoundVolume();

		FadeHealthBars(true);
	}
	
	// Update is called once per frame
	void Update () {
		if (reveal) {
			if (animCooldown > 0) {
				Countdown();
			}
			else {
				GetNewSprite();
				ResetCooldown();
			}

			if (canDamage) {
				// Spread timing runs in three stages: wait out the long delay, then the 1.5 second
				// gap between volleys, then fire. A burst ends once spreadShotsFired exceeds
				// spreadShotTimes, so it holds spreadShotTimes plus one volleys. The integer
				// Random.Range excludes its upper bound, so later bursts get 1 or 2 and hold 2 or
				// 3 volleys, each after a new 5 to 10 second wait.
				if (remainingTimeUntilSpread > 0) {
					remainingTimeUntilSpread -= Time.deltaTime;
				}
				else if (timeBetweenSpreadShots > 0) {
					timeBetweenSpreadShots -= Time.deltaTime;
				}
				else {
					SpreadShot();
					++spreadShotsFired;
					timeBetweenSpreadShots = defaultTimeBetweenSpread;
					
					if (spreadShotsFired > spreadShotTimes) {
						spreadShotsFired = 0;
						remainingTimeUntilSpread = UnityEngine.Random.Range(minTimeBetweenSpread, maxTimeBetweenSpread);
						spreadShotTimes = UnityEngine.Random.Range(1, maxSpreadBurstCount);
					}
				}
			}
		}

		// Bars begin fading one second after the last hit, at 0.85 per second, so they clear in
		// roughly 1.2 seconds.
		if (timeSinceTakingDamage < timeUntilFade) {
			timeSinceTakingDamage += Time.deltaTime;
		}
		else if (currentHealth > alwaysVisibleThreshold && fadeLerpFraction < 1f) {
			FadeHealthBars();
		}

		UpdateEnemyHealth();
	}

	// Takes in a boolean arguement to start reveal (animation and shooting)
	public void SetReveal(bool shouldReveal) {
		reveal = shouldReveal;
	}

	void UpdateEnemyHealth() {
		float healthAmount = currentHealth / defaultMaxHealth;
		// Eases the fill toward the health fraction instead of jumping; at 60 fps each frame
		// covers about a sixth of the remaining gap.
		healthBar.GetComponent<Image>().fillAmount = Mathf.Lerp(healthBar.GetComponent<Image>().fillAmount, healthAmount, Time.deltaTime * healthRate);
	}

	// Fades health bars a step further; hides them fully when dead is true
	void FadeHealthBars(bool dead = false) {
		if (dead) {
			fadeLerpFraction = 1f;
		}

		fadeLerpFraction += Time.deltaTime * healthFadeRate;
		healthBar.GetComponent<Image>().color = Color.Lerp(defaultHealthColor, Color.clear, fadeLerpFraction);
		enemyHealthMask.GetComponent<Image>().color = Color.Lerp(defaultMaskColor, Color.clear, fadeLerpFraction);
		enemyHealthBorder.GetComponent<Image>().color = Color.Lerp(defaultBorderColor, Color.clear, fadeLerpFraction);
	}

	void RevealHealthBars() {
		healthBar.GetComponent<Image>().color = defaultHealthColor;
		enemyHealthMask.GetComponent<Image>().color = defaultMaskColor;
		enemyHealthBorder.GetComponent<Image>().color = defaultBorderColor;
	}

	void PlayDamageClip() {
		if (audioSource.isPlaying) {
			audioSource.Stop();
		}

		audioSource.PlayOneShot(damageClip);
	}

	void PlayFireBulletClip() {
		if (audioSource.isPlaying) {
			audioSource.Stop();
		}

		audioSource.PlayOneShot(fireBulletClip);
	}

	void SpreadShot() {
		PlayFireBulletClip();
		Vector3 bulletRotation = new Vector3();
		bulletRotation.Set(0, 0, leftMostAngle);

		// Rotation is updated after each spawn, so the first loop fires at 190, 208, ... 712
		// degrees and leaves z at 730. The second loop's first bullet therefore uses 730 (10
		// degrees) before resuming at 208.
		for (int i = 0; i < spreadLength; ++i) {
			bullet1 = Instantiate(enemyBullet1, transform.position, Quaternion.Euler(bulletRotation)).GetComponent<EnemyBullet1>();
			bullet1.SetPointAtPlayer(false);
			bulletRotation.z = leftMostAngle + (spreadWidth * (i + 1));
		}

		for (int i = 0; i < spreadLength; ++i) {
			bullet1 = Instantiate(enemyBullet1, transform.position, Quaternion.Euler(bulletRotation)).GetComponent<EnemyBullet1>();
			bullet1.SetPointAtPlayer(false);
			bulletRotation.z = leftMostAngle + (spreadWidth * (i + 1));
		}
	}

	public void DamageEnemy(float damage, bool hitByLaser = false) {
		fadeLerpFraction = 0f;
		timeSinceTakingDamage = 0f;
		RevealHealthBars();
		PlayDamageClip();
		damageCircle.IncreaseDamageRadius(hitByLaser);

		// The multiplier adds on top of base damage: 10 damage with a multiplier of 0.5 removes 15
		// health.
		currentHealth -= (damage * (1f + damageCircle.GetDamageMultiplier()));

		uiController.AddToPlayerOverdrive(powerHitValue);
		ShowDamage();
		CheckForDeath();
	}

	void ShowDamage() {
		damageParticles.Play();
	}

	void CheckForDeath() {
		// Can be reached on several hits once health is at or below zero, because Destroy only
		// takes effect after the frame; the flags keep score, overdrive and explosion to one each.
		if (currentHealth <= 0) {
			if (!pointsAdded) {
				pointsAdded = true;
				uiController.AddToType5Score(scoreValue);
				SpawnPoints(scoreValue);

				if (damageCircle.GetCircleRadius() > 2f) {
					// Radius is truncated before multiplying: a radius of 3.7 gives 3 × 1800 =
					// 5400 bonus points.
					int pointsValue = 1800 * (int)damageCircle.GetCircleRadius();
					uiController.AddToType5Score(pointsValue);
					SpawnPoints(pointsValue, true);
				}
			}

			// The 45 overdrive reward is skipped while the laser beam object is active.
			if (!laserBeam.activeSelf && !powerAdded) {
				powerAdded = true;
				uiController.AddToPlayerOverdrive(powerValue);
			}

			Explode();
			Die();
		}
	}

	void SpawnPoints(int pointsValue, bool isBonus = false) {
		if (isBonus) {
			Vector3 position = transform.position;
			position.y += 1.5f;
			pointsText = Instantiate(points, position, Quaternion.identity).GetComponent<TextMesh>();
			pointsText.GetComponent<Points>().SetIsBonus(true);
			pointsText.text = "Skill Bonus: " + pointsValue.ToString();
		}
		else {
			pointsText = Instantiate(points, transform.position, Quaternion.identity).GetComponent<TextMesh>();
			pointsText.text = pointsValue.ToString();
		}
		
	}

	void Die() {
		if (!orbDestroyed) {
			GetComponentInParent<EnemyType5>().AddToOrbsDestroyed(gameObject.name);
			GetComponentInParent<EnemyType5>().CheckForPhaseChange();
			orbDestroyed = true;
		}

		Destroy(gameObject);
	}

	void Countdown() {
		animCooldown -= Time.deltaTime * animationRate;
	}

	void ResetCooldown() {
		animCooldown = defaultAnimCooldown;
	}

	void GetNewSprite() {
		++index;
		// The first wrap past the last frame also enables the collider, sets the "Enemy" tag and
		// schedules the first spread. Orbs named OrbCannon1 and OrbCannon3 reveal weak points 1
		// and 2 on the parent.
		if (index > orbSprites.Length - 1) {
			if (!canDamage) {
				circleCollider2D.enabled = true;
				canDamage = true;
				gameObject.tag = "Enemy";

				remainingTimeUntilSpread = Random.Range(minTimeBetweenSpread, maxTimeBetweenSpread);

				if (gameObject.name == "OrbCannon1") {
					GetComponentInParent<EnemyType5>().SetRevealWeakPoints(1, true);
				}
				else if (gameObject.name == "OrbCannon3") {
					GetComponentInParent<EnemyType5>().SetRevealWeakPoints(2, true);
				}
			}
			index = openIndex;
		}

		spriteRenderer.sprite = orbSprites[index];
	}

	void Explode() {
		if (!explosionSpawned) {
			Instantiate(explosion, transform.position, Quaternion.identity);
			explosionSpawned = true;
		}
	}
}
