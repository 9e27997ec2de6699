/*
 * Drives one floating damage popup. The constructor finds a UI hierarchy by child names and caches
 * its parts: a Critical sprite, and under NumbParent a Miss object, four digit sprites and an
 * optional damage text and minus sign. If a required child is missing, Find returns null and the
 * constructor throws on the following dereference. SetDamage picks either the Miss display or the
 * digits, centres the digits and stores startPosX. SetActvieOnMinusAndSetPos reads that value to
 * place the minus sign, so it should follow SetDamage on the same stored instance. The remaining
 * methods start fade, move, scale and punch tweens through EffectControl and DOTween.
 */
using UnityEngine;
using DG.Tweening;

struct DamageStruct
{
	/// <summary>
	/// Local distance between adjacent digit centres. The minus sign sits one gap left of the first
	/// digit.
	/// </summary>
	private const float NumbGapPos_X = 52f;	// 섞기 위한 갭

	/// <summary>
	/// Number of digit slots. sprNumbs has this size, and every digit loop covers all slots.
	/// </summary>
	private const int MAX_NUM_CONT	= 4;

	GameObject	Parent;
	GameObject	Critical;
	GameObject	Miss;
	GameObject	Numb_01;
	GameObject	Numb_02;
	GameObject	Numb_03;
	GameObject	Numb_04;

	Transform	trParent;
	Transform	trMinus;
	Transform	trNumb_01;
	Transform	trNumb_02;
	Transform	trNumb_03;
	Transform	trNumb_04;
	Transform	trNumbParent;
	Transform	trCritical;
	Transform	trDamageText;

	UISprite[]	sprNumbs;
	UISprite	sprCritical;

	/// <summary>
	/// X of the leftmost digit, written by SetPosNumbByNumbLength. Because this is a struct, a
	/// later call only sees the value if it runs on the same stored instance, not on a copy.
	/// </summary>
	float startPosX;

	//----------------------------------------------------------------------------------
	// 데미지 표시용 구조채.
	//----------------------------------------------------------------------------------
	public DamageStruct( Transform _Target )
	{
		trParent = _Target;

		Parent = _Target.gameObject;
		startPosX = 0;

		trCritical = _Target.Find( "Critical" );
		Critical = trCritical.gameObject;
		sprCritical = Critical.GetComponent<UISprite>();

		trNumbParent = trParent.Find( "NumbParent" );
		Miss = trNumbParent.Find( "Miss" ).gameObject;
		trNumb_01 = trNumbParent.Find( "Numb_01" );
		trNumb_02 = trNumbParent.Find( "Numb_02" );
		trNumb_03 = trNumbParent.Find( "Numb_03" );
		trNumb_04 = trNumbParent.Find( "Numb_04" );

		Numb_01 = trNumb_01.gameObject;
		Numb_02 = trNumb_02.gameObject;
		Numb_03 = trNumb_03.gameObject;
		Numb_04 = trNumb_04.gameObject;

		sprNumbs = new UISprite[MAX_NUM_CONT];

		sprNumbs[0] = Numb_01.GetComponent<UISprite>();
		sprNumbs[1] = Numb_02.GetComponent<UISprite>();
		sprNumbs[2] = Numb_03.GetComponent<UISprite>();
		sprNumbs[3] = Numb_04.GetComponent<UISprite>();

		// Damage text and minus sign are optional children and stay null when absent. Every later
		// use of them checks for null first.
		if( trNumbParent.Find( "Spr_Damage_Text" ) )	trDamageText = trNumbParent.Find( "Spr_Damage_Text" );
		else trDamageText = null;

		if( trNumbParent.Find( "Spr_Minus" ) ) trMinus = trNumbParent.Find( "Spr_Minus" );
		else trMinus = null;
	}

	//----------------------------------------------------------------------------------
	// 전체 켜고 끄기.
	//----------------------------------------------------------------------------------
	public void SetActive( bool flag )
	{
		Parent.SetActive( flag );
	}

	//----------------------------------------------------------------------------------
	// 숫자 이미지 설정.
	//----------------------------------------------------------------------------------
	void SetNumberImg( char _Numb, int _Select )
	{
		// The sprite name comes from the character, so '7' gives Number_Damage_7 and '-' gives
		// Number_Damage_-.
		string strNum = string.Format( "Number_Damage_{0}", _Numb );

		sprNumbs[_Select].spriteName = strNum;
	}

	//----------------------------------------------------------------------------------
	// 숫자가 표시될 위치.
	//----------------------------------------------------------------------------------
	public void SetNumbPos( Vector3 _Pos )
	{
		trNumbParent.localPosition = _Pos;
	}

	//----------------------------------------------------------------------------------
	// 알파값을 설정.
	//----------------------------------------------------------------------------------
	public void SetAlpha( float fAlpha )
	{
		// Only the critical and digit sprites get this alpha. Miss, minus and the damage text keep
		// theirs.
		sprCritical.alpha = fAlpha;

		for( int i = 0; i < MAX_NUM_CONT; ++i )
		{
			sprNumbs[i].alpha = fAlpha;
		}
	}

	//----------------------------------------------------------------------------------
	// 활성화 된 숫자만큼만 숫자를 표시하고, 활성화 되지 않은 숫자칸은 하이픈으로 표시함.
	//----------------------------------------------------------------------------------
	void SetActiveNum( int maxNum, string damage )
	{
		// Slots past maxNum show the hyphen sprite, so damage needs at least maxNum characters.
		// For example, maxNum 3 with "125" shows 1, 2, 5, -.
		for ( int i = 0; i < MAX_NUM_CONT; ++i )
		{
			if( i < maxNum )
			{
				SetNumberImg( damage[i], i );
			}
			else
			{
				SetNumberImg( '-', i );
			}
		}
	}

	//----------------------------------------------------------------------------------
	// 데미지에 따라 숫자를 바꿈.
	//----------------------------------------------------------------------------------
	public void SetDamage( int nDam )
	{
		string str = nDam.ToString();

		// Zero and negative damage are both shown as a miss, with all four slots set to hyphens.
		if( nDam <= 0 )		// 미스일 경우.
		{
			SetActiveMiss(true);
			SetActiveDamageText(0);
			SetActiveNum(0, string.Empty );
		}
		else
		{
			// The digit count comes from EffectControl.GetNumbLength. SetActiveNum indexes str by
			// it, so it must not exceed the length of str.
			int numbLength = EffectControl.GetNumbLength( nDam );

			SetActiveMiss( false );
			// This also lays out the digits and sets startPosX, before the digit images are
			// assigned.
			SetActiveDamageText(numbLength);
			SetActiveNum(numbLength, str );
		}
	}

	//----------------------------------------------------------------------------------
	// 부모 트렌스폼의 스케일값 변경.
	//----------------------------------------------------------------------------------
	public void SetParentScale( Vector3 _Pos )
	{
		trNumbParent.localScale = _Pos;
	}

	//----------------------------------------------------------------------------------
	// 페이드 인&아웃.
	//----------------------------------------------------------------------------------
	public void SetFadeAlpha( bool _Crit, bool fadeIn = true, float fadeTime = 0.3f )
	{
		if( fadeIn )	// 페이드  인.
		{
			// A fade always runs on NumbParent. The critical sprite fades only when _Crit is true.
			if( _Crit ) EffectControl.Play_Alpha_From_To( sprCritical.gameObject, fadeTime, 0f, 1f );
			EffectControl.Play_Alpha_From_To( trNumbParent.gameObject, fadeTime, 0f, 1f );
			return;
		}

		// 페이드 아웃.
		if( _Crit ) EffectControl.Play_Alpha_From_To( sprCritical.gameObject, fadeTime, 1f, 0f );
		EffectControl.Play_Alpha_From_To( trNumbParent.gameObject, fadeTime, 1f, 0f );
	}

	//----------------------------------------------------------------------------------
	// 로컬 포지션 무빙.
	//----------------------------------------------------------------------------------
	public void MoveLocalPos( Vector2 _fromLocalPos, Vector2 _toLocalPos, float _time = 0.3f )
	{
		EffectControl.Play_LocalPosition_From_To( trParent.gameObject, _time, _fromLocalPos, _toLocalPos, UITweener.Style.Once );
	}

	//----------------------------------------------------------------------------------
	// 펀치 효과.
	//----------------------------------------------------------------------------------
	public void ShowPunchPosition( bool _Crit, float _time = 0.3f )
	{
		// DOTween punch arguments are strength, duration, vibrato and elasticity. A critical hit
		// punches harder and with more vibrato than the numbers.
		if( _Crit ) trCritical.DOPunchPosition( new Vector3( 30, 30, 0 ), _time, 32, 50 );
		trNumbParent.DOPunchPosition( new Vector3( 20, 20, 0 ), _time, 16, 50 );
	}

	//----------------------------------------------------------------------------------
	// 스케일 값 변경.
	//----------------------------------------------------------------------------------
	public void ShowChangeScale( float _fromScalePercent, float _toScalePercent, float _time = 0.3f )
	{
		// Scales the whole popup, critical sprite included, not just the numbers.
		EffectControl.Play_Scale_From_To( trParent.gameObject, _time, _fromScalePercent, _toScalePercent, UITweener.Style.Once, null );
	}

	//----------------------------------------------------------------------------------
	// 켜고 끄기.
	//----------------------------------------------------------------------------------
	public void SetActiveCritical( bool flag )
	{
		Critical.SetActive( flag );
	}
	void SetActiveMiss( bool flag )
	{
		Miss.SetActive( flag );
	}

	//----------------------------------------------------------------------------------
	// damageText Active 설정.
	//----------------------------------------------------------------------------------
	void SetActiveDamageText(int _numbLength)
	{
		// On a miss the text is hidden and the digits are not moved, so slots keep their positions
		// from the last hit.
		if(_numbLength == 0)
		{
			if(trDamageText != null && trDamageText.gameObject.activeSelf)
				trDamageText.gameObject.SetActive(false);
		}
		else
		{
			if(trDamageText != null && !trDamageText.gameObject.activeSelf)
				trDamageText.gameObject.SetActive(true);

			SetPosNumbByNumbLength(_numbLength);
		}
	}

	//----------------------------------------------------------------------------------
	// Numb 이미지 위치 변경.
	//----------------------------------------------------------------------------------
	void SetPosNumbByNumbLength(int _numbLength)
	{
		// Centres the digits on NumbParent. With three digits, startPosX = -(2 × 0.5 × 52) = -52,
		// giving digits at -52, 0 and 52.
		startPosX = -((_numbLength - 1) * 0.5f * NumbGapPos_X);

		for(int i = 0; i < MAX_NUM_CONT; i++)
		{
			// Unused slots keep their previous positions; they show hyphens set by SetActiveNum.
			if(i < _numbLength)
				sprNumbs[i].transform.localPosition = new Vector2(startPosX + i * NumbGapPos_X, 0);
		}

		// With three digits: -52 + 3 × 52 - 26 = 78, which is half a gap past the last digit's
		// centre. The text is drawn 20 units lower.
		float fTextPosX = startPosX + (_numbLength) * NumbGapPos_X;
		fTextPosX -= 26;

		if(trDamageText != null)
			trDamageText.localPosition = new Vector2(fTextPosX, -20);
	}

	//----------------------------------------------------------------------------------
	// minus 이미지 Active여부 with 필요시 위치 변경
	//----------------------------------------------------------------------------------
	public void SetActvieOnMinusAndSetPos(int nDam)
	{
		// On a miss the minus sign is hidden. On a hit it is shown one gap left of the first
		// digit, for example at -104 for three digits. This uses the startPosX left by the
		// preceding SetDamage.
		if(nDam <= 0)
		{
			// 미스일경우
			if(trMinus != null && trMinus.gameObject.activeSelf)
				trMinus.gameObject.SetActive(false);
		}
		else
		{
			// 데미지 일 경우
			if(trMinus != null)
			{
				if(!trMinus.gameObject.activeSelf)
					trMinus.gameObject.SetActive(true);

				trMinus.localPosition = new Vector2(startPosX - NumbGapPos_X, 0);
			}
		}
	}
}
