/*
 * Plays a power-gain popup. The power figure counts up from the old value to the new one while a
 * plus label slides up and fades in, then the panel shrinks, hides and runs an optional end
 * action. Values can be passed directly or stored first with PresetPower; the stored pair is
 * cleared when the animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ElneRo;

public class PowerUpShow : MonoBehaviour
{
	public Text power_Text;
	public Text totalTitle_Text;
	public Text plusValue_Text;
	public GameObject plusValue_Obj;
	public ParticleSystem mshow;
	public ParticleSystem.MainModule mshowline;
	public ParticleSystem.MainModule mshowfire;
	public Sequence m_Sequence;

	private int presetted_before_power = 0;
	private int presetted_after_power = 0;

	private void Start()
	{
		totalTitle_Text.text = Localization.GetString("033000007");

        mshowline = Utility.GetComponent<ParticleSystem>(mshow.gameObject, "Position/line").main;
        mshowfire = Utility.GetComponent<ParticleSystem>(mshow.gameObject, "Position/fire").main;
	}

	public void PresetPower(int _presetted_before_power, int _presetted_after_power)
    {
        presetted_before_power = _presetted_before_power;
        presetted_after_power = _presetted_after_power;
    }

	public void ShowPower(bool isAll = false, UnityEngine.Events.UnityAction actionAfterAnimationEnd = null)
    {
        // The gain is the difference of the stored pair: a preset of 1000 and 1250 shows 1000
        // rising by 250.
        ShowPower(presetted_before_power, presetted_after_power - presetted_before_power, isAll, actionAfterAnimationEnd);
    }

	public void ShowPower(int beforepower, int plusvalue, bool isAll = false, UnityEngine.Events.UnityAction actionAfterAnimationEnd = null)
	{
		// Completing with callbacks runs the previous callbacks, including its end action and
		// reset, before this show starts; the completed sequence is then killed.
		m_Sequence.Complete(true);

		totalTitle_Text.text = isAll ? Localization.GetString("033000007") : Localization.GetString("036000043");

		this.gameObject.transform.localScale = new Vector3(1 ,1 , 1);
        this.gameObject.SetActive(true);

		mshow.gameObject.SetActive(false);
		mshow.Stop();

		m_Sequence = DOTween.Sequence();
		
		// The label starts at y -350 and the slide tween below moves it to -200 over 1 second.
		plusValue_Obj.transform.localPosition = new Vector3(plusValue_Obj.transform.localPosition.x, -350, plusValue_Obj.transform.localPosition.z);

		// PadLeft right-aligns the number in 8 characters, so 1000 becomes four spaces followed by
		// 1000.
		power_Text.text = beforepower.ToString().PadLeft(8,' ');
		plusValue_Text.text = "＋" + plusvalue.ToString();

		float lerp = 0f;
		int shownPower = beforepower;
		float plusAlpha = 0f;

		Utility.SetAlpha(plusValue_Obj.transform, 0f);

		// Particles start at time 0, and the 1.5 s count-up, 1 s slide and 0.5 s fade all begin
		// together. After a 1.5 s hold the panel scales to zero in 0.25 s, so the final callback
		// runs after about 3.25 s.
		m_Sequence
		.PrependCallback(()=>
		{
			mshow.gameObject.SetActive(true);
			mshow.Play();
		})
		.Append(DOTween.To(()=> lerp,
				 x=> lerp = x,
				 1f,
				 1.5f)
			 .OnUpdate(()=>
			 {
				// With beforepower 1000, plusvalue 250 and lerp 0.5 this shows 1125; the cast
				// truncates toward zero.
				shownPower = (int)(beforepower + plusvalue * lerp);
				power_Text.text = shownPower.ToString().PadLeft(8,' ');
			 }))
		.Join(plusValue_Obj.transform.DOLocalMoveY(-200f, 1f))
		.Join(DOTween.To(()=> plusAlpha,
				 x=> plusAlpha = x,
				 1f,
				 .5f)	
				.OnUpdate(()=>
				{
					Utility.SetAlpha(plusValue_Obj.transform, plusAlpha);
					plusValue_Text.GetComponent<BetterOutline>().effectColor = new Color(0, 0, 0, plusAlpha);
				}))
		.AppendInterval(1.5f)
		.Append(gameObject.transform.DOScale(new Vector3(0f ,0f , 1), 0.25f).SetEase(Ease.OutExpo))
		.AppendCallback(()=>
		{
			ResetPresettedPower();

			mshow.gameObject.SetActive(false);
			mshow.Stop();

            this.gameObject.SetActive(false);

			if(actionAfterAnimationEnd != null)
			{
				actionAfterAnimationEnd();
			}
		});
	}

	private void ResetPresettedPower()
	{
		presetted_before_power = 0;
		presetted_after_power = 0;
	}
}
