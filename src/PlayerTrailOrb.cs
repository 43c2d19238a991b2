/*
 * Moves one trail orb. At rest it rides beside the player in FixedUpdate. After Move it glides
 * toward a fixed target each frame until the player stops breaking bricks. PlayerTrail writes its
 * index, offsets and smoothing, and the leading orb calls back into PlayerTrail to rotate the
 * order and lay out the trail again. It also shows or hides itself by the player's ball count and
 * can vanish with a particle burst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerTrailOrb : MonoBehaviour
{
	private Rigidbody2D rb2d;

	public SpriteRenderer sr;

	public Vector3 targetPos;

	public int index;

	public float smoothing;

	private bool _moving;

	public float _maxY;

	public float _minY;

	public float _offsetX;

	public float _offsetY;

	public GameObject go_particles;

	private float _dir;

	public float hitDelay = 0.1f;

	private void Start()
	{
		this.rb2d = base.GetComponent<Rigidbody2D>();
	}

	private void FixedUpdate()
	{
		if (!this._moving)
		{
			this._maxY = TalroDor.ColorBallZ.Player._instance.transform.position.y + this._offsetY;
			this._minY = TalroDor.ColorBallZ.Player._instance.transform.position.y - this._offsetY;
			// The player's own y always lies inside this band, so the real limit is the clamp
			// after the lerp. With an offset of 0.1 and the player at y 3, the orb stays within
			// 2.9 to 3.1; the leading orb, with offset 0, sits on the player's y.
			float targetY = Mathf.Clamp(TalroDor.ColorBallZ.Player._instance.transform.position.y, this._minY, this._maxY);
			float y = Mathf.Lerp(base.transform.position.y, targetY, Time.deltaTime * this.smoothing);
			y = Mathf.Clamp(y, this._minY, this._maxY);
			base.transform.position = new Vector3(TalroDor.ColorBallZ.Player._instance.transform.position.x + this._offsetX, y, 0f);
		}
	}

	private void Update()
	{
		if (this._moving)
		{
			// Unscaled time keeps the glide going when time is scaled; with hitDelay 0.1 the rate
			// is 15 + 0.9 * 5 = 19.5 per second.
			float t = Time.unscaledDeltaTime * (15f + (1f - TalroDor.ColorBallZ.Player._instance.hitDelay) * 5f);
			base.transform.position = Vector3.Lerp(base.transform.position, this.targetPos, t);
			if (this.index == 0 && Vector3.Distance(base.transform.position, this.targetPos) < 0.01f)
			{
				PlayerTrail._instance.ShiftOrbToBack(this);
			}
		}
		// Once the player stops breaking a brick the move ends, and the leading orb lays out the
		// whole trail again.
		if (!TalroDor.ColorBallZ.Player._instance.IsBreakingBrick && this._moving)
		{
			this._moving = false;
			if (this.index == 0)
			{
				PlayerTrail._instance.UpdateOrbs();
			}
		}
		// The orb at index i shows only while the player has at least i + 1 balls; the renderer
		// and particles toggle only when that changes.
		if (TalroDor.ColorBallZ.Player._instance.Balls < this.index + 1)
		{
			if (this.sr.enabled)
			{
				this.sr.enabled = false;
				this.go_particles.SetActive(false);
			}
		}
		else if (!this.sr.enabled)
		{
			this.sr.enabled = true;
			this.go_particles.SetActive(true);
		}
	}

	public void Move()
	{
		this._moving = true;
		// The target is a snapshot taken now and does not follow the predecessor afterwards.
		if (this.index > 0)
		{
			this.targetPos = PlayerTrail._instance.GetOrbList()[this.index - 1].transform.position;
		}
		else
		{
			this.targetPos = TalroDor.ColorBallZ.Player._instance.transform.position;
		}
	}

	public void StopMoving()
	{
		this._moving = false;
	}

	private IEnumerator MoveTowardPlayer()
	{
		this._moving = true;
		List<PlayerTrailOrb> list_orbs = PlayerTrail._instance.GetOrbList();
		Vector3 targetPos = Vector3.zero;
		if (this.index > 0)
		{
			targetPos = list_orbs[this.index - 1].transform.position;
		}
		else
		{
			targetPos = TalroDor.ColorBallZ.Player._instance.transform.position;
		}
		float frame = 0f;
		float frameStep = TalroDor.ColorBallZ.Player._instance.hitDelay / 4f;
		Vector3 step = base.transform.position;
		TalroDor.ColorBallZ.WaitForSecondsRT wait = new TalroDor.ColorBallZ.WaitForSecondsRT(TalroDor.ColorBallZ.Player._instance.hitDelay);
		while (frame < TalroDor.ColorBallZ.Player._instance.hitDelay)
		{
			frameStep = TalroDor.ColorBallZ.Player._instance.hitDelay / 4f;
			frame += frameStep;
			step = Vector3.Lerp(base.transform.position, targetPos, frame);
			base.transform.position = step;
			yield return wait.NewTime(frameStep);
		}
		this._moving = false;
		if (this.index == 0)
		{
			PlayerTrail._instance.ShiftOrbToBack(this);
			this.ActivateParticlesOnPlayer();
		}
		yield break;
	}

	public void ActivateParticlesOnPlayer()
	{
		TalroDor.ColorBallZ.Player._instance.particle.Emit(3);
	}

	public void InitVanish()
	{
		base.StartCoroutine(this.Vanish());
	}

	private IEnumerator Vanish()
	{
		this.sr.enabled = false;
		this.go_particles.SetActive(false);
		// Turning the particle object off and on again restarts its effect as the orb disappears.
		this.go_particles.SetActive(true);
		yield return new WaitForSeconds(1f);
		this.go_particles.SetActive(false);
		base.gameObject.SetActive(false);
		yield break;
	}
}
