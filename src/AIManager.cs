using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ElneRo;
using ENUM;
using MasterClass;

/// <summary>
/// The units of a battle: makes the party, the helper, the guardian stand-in, the arena team and
/// the enemy waves (as BasicAI objects under the side's transform), brings the waves in one by
/// one, keeps the HP totals and ends the battle when a side is down. Lives in the battle scene.
/// </summary>
public class AIManager : MonoBehaviourSingleton<AIManager>
{
	private const float SPACING = 150f;		// distance between units of a formation

	private List<BasicAI> m_PlayerAI_List = new List<BasicAI>();
	private List<BasicAI> m_EnemyAI_List = new List<BasicAI>();

	private int m_EnemyWave = 0;		// waves brought in so far
	private int m_WaveCount = 0;		// number of the last wave
	private float m_WaveX = 0f;			// where the last wave was brought in
	private Transform m_Guardian;
	private GameObject m_MaskObj;

	public List<BasicAI> PlayerAI_List
	{
		get { return m_PlayerAI_List; }
	}

	public List<BasicAI> EnemyAI_List
	{
		get { return m_EnemyAI_List; }
	}

	public float AllPlayerHP
	{
		get { return SumHP(m_PlayerAI_List, false); }
	}

	public float AllPlayerMaxHP
	{
		get { return SumHP(m_PlayerAI_List, true); }
	}

	public float AllEnemyHP
	{
		get { return SumHP(m_EnemyAI_List, false); }
	}

	public float AllEnemyMaxHP
	{
		get { return SumHP(m_EnemyAI_List, true); }
	}

	private float SumHP(List<BasicAI> list, bool isMax)
	{
		float value = 0f;
		foreach (BasicAI ai in list)
		{
			value += isMax ? ai.MaxHP : ai.HP;
		}
		return value;
	}

	#region Generate

	public void GenerateParty(CharacterStatManager.Data[] party, Transform parent, float startX, UnityAction onDone)
	{
		for (int i = 0; i < party.Length; i++)
		{
			m_PlayerAI_List.Add(CreateUnit(party[i], PlayerType.Player, 0, parent, startX - i * SPACING));
		}
		onDone?.Invoke();
	}

	/// <summary>
	/// The friend's helper joins at level 1 behind the party.
	/// </summary>
	public void GenerateSupport(APIClass.Player_Enter_Stage.Support_Unit_Data support, Transform parent, UnityAction onDone)
	{
		CharacterStatManager.Data data = CharacterStatManager.Instance.ConvertToData(support.unit_id);
		m_PlayerAI_List.Add(CreateUnit(data, PlayerType.Player, 0, parent, RearX() - SPACING));
		onDone?.Invoke();
	}

	/// <summary>
	/// The guardian does not fight: its stand-in follows behind the party.
	/// </summary>
	public void GenerateGuardianFakeAI(APIClass.Player_Guardian.Guardian_Data guardian, Transform parent, UnityAction onDone)
	{
		GameObject obj = new GameObject("Guardian_FakeAI");
		obj.AddComponent<RectTransform>().SetParent(parent, false);
		m_Guardian = obj.transform;
		m_Guardian.GetComponent<RectTransform>().anchoredPosition = new Vector2(RearX() - SPACING, 0);
		onDone?.Invoke();
	}

	/// <summary>
	/// The arena opponents stand in formation from startX and are the only wave.
	/// </summary>
	public void GenerateArena(CharacterStatManager.Data[] team, Transform parent, float startX, UnityAction onDone)
	{
		for (int i = 0; i < team.Length; i++)
		{
			m_EnemyAI_List.Add(CreateUnit(team[i], PlayerType.Arena, 1, parent, startX + i * SPACING));
		}
		m_EnemyWave = 1;
		m_WaveCount = 1;
		onDone?.Invoke();
	}

	/// <summary>
	/// A wave waits off the field (hidden) until SortPartyPos brings it in.
	/// </summary>
	public void GenerateEnemy(Enemy_Group_Data.Enemy_List[] enemies, int wave, Transform parent, float startX, UnityAction onDone)
	{
		for (int i = 0; i < enemies.Length; i++)
		{
			APIClass.Player_Unit.Unit_Data unit = new APIClass.Player_Unit.Unit_Data();
			unit.lv = enemies[i].lv;
			BasicAI ai = CreateUnit(CharacterStatManager.Instance.ConvertToData(enemies[i].id, unit), PlayerType.Enemy, wave, parent, startX + i * SPACING);
			ai.gameObject.SetActive(false);
			m_EnemyAI_List.Add(ai);
		}
		m_WaveCount = System.Math.Max(m_WaveCount, wave);
		onDone?.Invoke();
	}

	/// <summary>
	/// The last wave is the boss wave.
	/// </summary>
	public void SetWaveCount(int waveCount)
	{
		m_WaveCount = waveCount;
	}

	private BasicAI CreateUnit(CharacterStatManager.Data data, PlayerType side, int wave, Transform parent, float x)
	{
		GameObject obj = new GameObject("Unit_" + data.id);
		obj.AddComponent<RectTransform>().SetParent(parent, false);
		BasicAI ai = obj.AddComponent<BasicAI>();
		ai.SetInfo(data, side, wave);
		ai.Position = new Vector2(x, 0);
		SetSkill(ai, data);
		return ai;
	}

	/// <summary>
	/// A unit's skill is the first of char_skill_data; its effect_data row gives the cool-down
	/// (CharacterStatManager.CDReductionTime) and the damage rate in percent, parameter_a plus
	/// parameter_b per skill level above 1. A unit without both has no skill.
	/// </summary>
	private void SetSkill(BasicAI ai, CharacterStatManager.Data data)
	{
		string[] skills = DataManager.Instance.GetCharacterSkill(data.id);
		Dictionary<string, Effect_Data> effectData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Effect_Data>>(MasterData.effect_data);
		if (skills.Length == 0 || effectData == null || !effectData.ContainsKey(skills[0]))
		{
			return;
		}
		int skillLv = ai.IsPlayer ? System.Math.Max(1, DataManager.Instance.GetCharacterSkillLevel(data.id, 0)) : 1;
		Effect_Data effect = effectData[skills[0]];
		ai.SetSkill(CharacterStatManager.Instance.CDReductionTime(data, skills[0]), (effect.parameter_a + effect.parameter_b * (skillLv - 1)) * 0.01f);
	}

	/// <summary>
	/// x of the living player unit furthest back; 0 when none.
	/// </summary>
	private float RearX()
	{
		List<BasicAI> alive = MonoBehaviourSingleton<TargetManager>.Instance.ActiveList(m_PlayerAI_List);
		float x = alive.Count > 0 ? alive[0].Position.x : 0f;
		foreach (BasicAI ai in alive)
		{
			x = Mathf.Min(x, ai.Position.x);
		}
		return x;
	}

	#endregion

	#region Battle

	public void SetPlayerReady()
	{
		foreach (BasicAI ai in m_PlayerAI_List)
		{
			ai.SetReady();
		}
	}

	/// <summary>
	/// The arena team moves in.
	/// </summary>
	public void SetReady()
	{
		foreach (BasicAI ai in m_EnemyAI_List)
		{
			ai.SetReady();
		}
	}

	public void StartCD()
	{
		foreach (BasicAI ai in m_PlayerAI_List)
		{
			ai.StartCD();
		}
		foreach (BasicAI ai in m_EnemyAI_List)
		{
			ai.StartCD();
		}
	}

	/// <summary>
	/// Enemy side: the next wave appears in formation from x and moves in; the last wave makes it
	/// the boss wave. Player side: the living units line up from x backwards.
	/// </summary>
	public IEnumerator SortPartyPos(PlayerType side, float x, UnityAction onDone)
	{
		if (side == PlayerType.Player)
		{
			List<BasicAI> alive = MonoBehaviourSingleton<TargetManager>.Instance.ActiveList(m_PlayerAI_List);
			for (int i = 0; i < alive.Count; i++)
			{
				alive[i].Position = new Vector2(x - i * SPACING, 0);
			}
		}
		else if (m_EnemyWave < m_WaveCount)
		{
			m_EnemyWave++;
			m_WaveX = x;
			int index = 0;
			foreach (BasicAI ai in m_EnemyAI_List)
			{
				if (ai.Wave == m_EnemyWave)
				{
					ai.Position = new Vector2(x + index * SPACING, 0);
					ai.gameObject.SetActive(true);
					ai.SetReady();
					if (GameplayManager.Instance.GameState == GameplayManager.State.Start)
					{
						ai.StartCD();
					}
					index++;
				}
			}
			GameplayManager.Instance.SetIsBossWave(m_EnemyWave >= m_WaveCount);
		}
		yield return null;
		onDone?.Invoke();
	}

	/// <summary>
	/// Called by a unit at 0 HP. The party down loses the battle; a cleared wave brings the next
	/// (in the prologue straight away, elsewhere when the camera has moved on), the last one
	/// wins.
	/// </summary>
	public void OnDead(BasicAI ai)
	{
		if (GameplayManager.Instance.GameState == GameplayManager.State.End)
		{
			return;
		}
		if (ai.IsPlayer)
		{
			if (MonoBehaviourSingleton<TargetManager>.Instance.ActiveList(m_PlayerAI_List).Count == 0)
			{
				GameplayManager.Instance.EndGame(false);
			}
			return;
		}
		if (MonoBehaviourSingleton<TargetManager>.Instance.ActiveList(m_EnemyAI_List).Count > 0)
		{
			return;
		}
		if (m_EnemyWave >= m_WaveCount)
		{
			GameplayManager.Instance.EndGame(true);
		}
		else if (GameplayManager.Instance.StageData.type == (int)StageType.Prologue)
		{
			StartCoroutine(SortPartyPos(PlayerType.Enemy, m_WaveX, null));
		}
		else
		{
			GameplayManager.Instance.SetNextWave();
		}
	}

	/// <summary>
	/// Dims the field while a skill is cast; GameplayManager hides it when the last cast ends. The
	/// mask is kept from the first call, as a hidden object cannot be found by its path.
	/// </summary>
	public void ShowMask()
	{
		if (m_MaskObj == null)
		{
			m_MaskObj = GameplayManager.Instance.GetMaskObj();
		}
		m_MaskObj.SetActive(true);
	}

	private void Update()
	{
		if (m_Guardian != null && GetFrontAI() != null)
		{
			m_Guardian.GetComponent<RectTransform>().anchoredPosition = new Vector2(RearX() - SPACING, 0);
		}
	}

	#endregion

	#region State

	/// <summary>
	/// The living player unit furthest forward; null when none is left.
	/// </summary>
	public BasicAI GetFrontAI()
	{
		BasicAI front = null;
		foreach (BasicAI ai in m_PlayerAI_List)
		{
			if (!ai.IsDead && (front == null || ai.Position.x > front.Position.x))
			{
				front = ai;
			}
		}
		return front;
	}

	/// <summary>
	/// Alive state by unit id, for the result popup.
	/// </summary>
	public Dictionary<string, bool> GetPlayerState()
	{
		Dictionary<string, bool> state = new Dictionary<string, bool>();
		foreach (BasicAI ai in m_PlayerAI_List)
		{
			state[ai.ID] = !ai.IsDead;
		}
		return state;
	}

	public bool IsAllAlive()
	{
		return PlayerDeathCount() == 0;
	}

	public int PlayerDeathCount()
	{
		int count = 0;
		foreach (BasicAI ai in m_PlayerAI_List)
		{
			if (ai.IsDead)
			{
				count++;
			}
		}
		return count;
	}

	#endregion
}
