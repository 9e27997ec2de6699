  /// <summary>
  /// 이펙트를 발생시키는 이벤트 종류
  /// </summary>
public enum EventEffectType {
	NONE,
	ATTACKED,// 타인에게 공격 받음
	ATTACKED_CRITICAL,
	ATTACKED_SKILL,
	ATTACKED_ITEMSKILL,
	INJURY,//타인에게 부상을 당함
	BROKEN_WEAPON,//타인이 가진 장비 내구도가 0이 됨
	ANYONE_DIE,//누군가가 사망
	NOISY,//소음 발생
	SCREAM,//비명 발생
	GUN_SHOT_SOUND,//총기 발사 소리
	BAN_MAP_SIREN,//해당 맵의 하루 출입금지 시간
	HALF_BROKEN_WEAPON,//이벤트트리거용 타인 무기 반파
}
