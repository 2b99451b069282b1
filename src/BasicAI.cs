using System.Collections.Generic;
using UnityEngine;
using ElneRo;
using ENUM;

/// <summary>
/// One battle unit, made by AIManager. Once ready it walks towards the front-most foe (forward
/// when no foe is in); it hits that foe on its attack cool-down when in range, casts its skill on auto
/// when GameplayManager's energy allows, and dies at 0 HP. All timing uses GameplayManager's
/// DeltaTime, so speed and pause apply.
/// </summary>
public class BasicAI : MonoBehaviour
{
	private const float MOVE_SPEED = 200f;		// units per second
	private const float ATTACK_RANGE = 150f;
	private const float ATTACK_CD = 1f;			// seconds between attacks
	private const float CAST_TIME = 1f;			// seconds a skill takes
	private const int SKILL_ENERGY = 3;			// energy a skill costs
	private const float CRIT_DAMAGE = 1.5f;

	private CharacterStatManager.Data m_Data;
	private PlayerType m_Side;
	private int m_Wave;
	private float m_HP;
	private float m_MaxHP;
	private bool m_IsReady;
	private bool m_IsStop;

	private float m_AttackTimer;
	private float m_SkillCD = -1f;		// below 0: no skill
	private float m_SkillRate;
	private float m_SkillTimer;
	private bool m_IsCDStarted;
	private float m_CastTimer;
	private bool m_IsCasting;

	public string ID
	{
		get { return m_Data.id; }
	}

	public bool IsPlayer
	{
		get { return m_Side == PlayerType.Player; }
	}

	public PlayerType Side
	{
		get { return m_Side; }
	}

	public int Wave
	{
		get { return m_Wave; }
	}

	public float HP
	{
		get { return m_HP; }
	}

	public float MaxHP
	{
		get { return m_MaxHP; }
	}

	public bool IsDead
	{
		get { return m_HP <= 0; }
	}

	public bool IsCasting
	{
		get { return m_IsCasting; }
	}

	public Vector2 Position
	{
		get { return GetComponent<RectTransform>().anchoredPosition; }
		set { GetComponent<RectTransform>().anchoredPosition = value; }
	}

	/// <summary>
	/// Max HP is hp raised by hp_rate percent, at least 1.
	/// </summary>
	public void SetInfo(CharacterStatManager.Data data, PlayerType side, int wave)
	{
		m_Data = data;
		m_Side = side;
		m_Wave = wave;
		m_MaxHP = Mathf.Max(1f, data.GetStat(StatType.hp) * (1f + data.GetStat(StatType.hp_rate) * 0.01f));
		m_HP = m_MaxHP;
	}

	/// <summary>
	/// The skill: its cool-down in seconds and its damage rate (1 = one normal hit).
	/// </summary>
	public void SetSkill(float cd, float rate)
	{
		m_SkillCD = cd;
		m_SkillRate = rate;
	}

	/// <summary>
	/// A ready unit walks forward when no foe is in.
	/// </summary>
	public void SetReady()
	{
		m_IsReady = true;
	}

	public void StartCD()
	{
		m_IsCDStarted = true;
		m_SkillTimer = m_SkillCD;
	}

	public void Stop()
	{
		m_IsStop = true;
	}

	private void Update()
	{
		float deltaTime = GameplayManager.Instance.DeltaTime;
		if (m_IsStop || IsDead || deltaTime <= 0)
		{
			return;
		}

		if (m_IsCasting)
		{
			m_CastTimer -= deltaTime;
			if (m_CastTimer <= 0)
			{
				FinishSkill();
			}
			return;
		}

		m_AttackTimer -= deltaTime;
		if (m_IsCDStarted)
		{
			m_SkillTimer -= deltaTime;
		}

		BasicAI target = GetFrontFoe();
		if (target == null)
		{
			if (m_IsReady)
			{
				Move(IsPlayer ? 1f : -1f, deltaTime);
			}
			return;
		}

		float distance = Mathf.Abs(target.Position.x - Position.x);
		if (distance > ATTACK_RANGE)
		{
			if (m_IsReady)
			{
				Move(target.Position.x > Position.x ? 1f : -1f, deltaTime);
			}
		}
		else if (CanCastSkill())
		{
			CastSkill();
		}
		else if (m_AttackTimer <= 0)
		{
			m_AttackTimer = ATTACK_CD;
			Attack(target, 1f);
		}
	}

	private void Move(float direction, float deltaTime)
	{
		Position = new Vector2(Position.x + direction * MOVE_SPEED * deltaTime, Position.y);
	}

	/// <summary>
	/// The living foe nearest to this unit's side: the lowest x for the player side, the highest
	/// for the other.
	/// </summary>
	private BasicAI GetFrontFoe()
	{
		List<BasicAI> foes = MonoBehaviourSingleton<TargetManager>.Instance.ActiveList(IsPlayer ? MonoBehaviourSingleton<AIManager>.Instance.EnemyAI_List : MonoBehaviourSingleton<AIManager>.Instance.PlayerAI_List);
		BasicAI front = null;
		foreach (BasicAI foe in foes)
		{
			if (front == null || (IsPlayer ? foe.Position.x < front.Position.x : foe.Position.x > front.Position.x))
			{
				front = foe;
			}
		}
		return front;
	}

	#region Skill

	/// <summary>
	/// Skills are cast on auto only (the player side) or always (an arena team), one caster at a
	/// time, when the cool-down is over and the side's energy covers the cost.
	/// </summary>
	private bool CanCastSkill()
	{
		if (m_SkillCD < 0 || !m_IsCDStarted || m_SkillTimer > 0 || GameplayManager.Instance.IsCasting)
		{
			return false;
		}
		switch (m_Side)
		{
			case PlayerType.Player:
				return GameplayManager.Instance.IsAuto && GameplayManager.Instance.Energy >= SKILL_ENERGY;
			case PlayerType.Arena:
				return GameplayManager.Instance.ArenaEnergy >= SKILL_ENERGY;
		}
		return false;
	}

	private void CastSkill()
	{
		if (IsPlayer)
		{
			GameplayManager.Instance.UseEnergy(SKILL_ENERGY, this);
		}
		else
		{
			GameplayManager.Instance.UseArenaEnergy(SKILL_ENERGY, this);
		}
		MonoBehaviourSingleton<AIManager>.Instance.ShowMask();
		m_IsCasting = true;
		m_CastTimer = CAST_TIME;
	}

	/// <summary>
	/// The skill hits the front-most foe with the skill's rate, and the cool-down starts again.
	/// </summary>
	private void FinishSkill()
	{
		m_IsCasting = false;
		m_SkillTimer = m_SkillCD;
		BasicAI target = GetFrontFoe();
		if (target != null)
		{
			Attack(target, m_SkillRate);
		}
		GameplayManager.Instance.FinishCasting(this);
	}

	#endregion

	#region Damage

	private void Attack(BasicAI target, float rate)
	{
		float damage = Damage(target) * rate;
		if (GameplayManager.Instance.SlowMoCheck(target, damage))
		{
			GameplayManager.Instance.SlowMo(target);
		}
		target.Hit(damage);
	}

	/// <summary>
	/// Physical and magic parts each give atk * atk / (atk + def) (atk and def raised by their
	/// rate stats), scaled by all_dmg_rate and the foe's all_dmg_reduction_rate; a critical hit
	/// (crit_rate less the foe's crit_resist_rate, in percent) deals 1.5 times plus crit_dmg_rate.
	/// At least 1. Example: p_atk 100 against p_def 60 gives 100 * 100 / 160 = 62.5.
	/// </summary>
	private float Damage(BasicAI target)
	{
		CharacterStatManager.Data foe = target.m_Data;
		float damage = Part(Stat(StatType.p_atk, StatType.p_atk_rate), target.Stat(StatType.p_def, StatType.p_def_rate))
					 + Part(Stat(StatType.m_atk, StatType.m_atk_rate), target.Stat(StatType.m_def, StatType.m_def_rate));
		damage *= (1f + m_Data.GetStat(StatType.all_dmg_rate) * 0.01f) * (1f - foe.GetStat(StatType.all_dmg_reduction_rate) * 0.01f);
		if (Random.value * 100f < m_Data.GetStat(StatType.crit_rate) - foe.GetStat(StatType.crit_resist_rate))
		{
			damage *= CRIT_DAMAGE + m_Data.GetStat(StatType.crit_dmg_rate) * 0.01f;
		}
		return Mathf.Max(1f, damage);
	}

	private float Stat(StatType stat, StatType rate)
	{
		return m_Data.GetStat(stat) * (1f + m_Data.GetStat(rate) * 0.01f);
	}

	private float Part(float atk, float def)
	{
		return atk > 0 ? atk * atk / (atk + Mathf.Max(0f, def)) : 0f;
	}

	/// <summary>
	/// Takes the damage; at 0 HP the unit dies: it stops casting, leaves the field and AIManager
	/// checks whether a wave or the battle is over.
	/// </summary>
	private void Hit(float damage)
	{
		if (IsDead)
		{
			return;
		}
		m_HP = Mathf.Max(0f, m_HP - damage);
		if (IsDead)
		{
			if (m_IsCasting)
			{
				m_IsCasting = false;
				GameplayManager.Instance.FinishCasting(this);
			}
			gameObject.SetActive(false);
			MonoBehaviourSingleton<AIManager>.Instance.OnDead(this);
		}
	}

	#endregion
}
