/*
 * Extension helpers that give item options a localized label and a matching colour, and item
 * grades a localized name. Unlisted enum values get an empty string or white.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public static class ItemOptionExtension
    {
        public static string GetDesc(this ItemOption itemOption)
        {
            // The bracketed prefix is part of the key passed to LocalizationDB.Dynamic, so it must
            // match the localization entry exactly.
            switch (itemOption)
            {
                case ItemOption.HAVE:
                    return LocalizationDB.Dynamic("[DC6700]보유중");//보유중
                case ItemOption.RECOMMAND:
                    return LocalizationDB.Dynamic("[29F0E4]추천");//추천
                case ItemOption.TRASH:
                    return LocalizationDB.Dynamic("[8A8A8A]쓸모없음");//쓸모없음
                case ItemOption.BROKEN:
                    return LocalizationDB.Dynamic("[ff0003]파괴위험");//파괴위험
                case ItemOption.NAVI_MATERIAL:
                    return LocalizationDB.Dynamic("[72E26EFF]목표 재료"); //목표 재료
            }

            return string.Empty;
        }

        public static Color GetColor(this ItemOption itemOption)
        {
            // Keep these cases in step with GetDesc. The NAVI_MATERIAL colour is built as a
            // Color32 with 0 to 255 channels and converted implicitly to a Color on return.
            switch (itemOption)
            {
                case ItemOption.HAVE:
                    return new Color(0.7f, 0.37f, 0.2f);
                case ItemOption.RECOMMAND:
                    return new Color(0.1f, 0.6f, 0.57f);
                case ItemOption.TRASH:
                    return new Color(0.45f, 0.45f, 0.45f);
                case ItemOption.BROKEN:
                    return new Color(1f, 0f, 0.01f);
                case ItemOption.NAVI_MATERIAL:
                    return new Color32(114, 227, 110, 255);
            }

            return Color.white;
        }
    }

    public static class ItmeGradeExtension
    {
		public static string GetName(this ItemGrade grade)
		{
			// COMMON uses this constant while the other grades pass their keys inline; both go
			// through the same lookup.
			const string header = "일반";

			switch (grade)
			{
				case ItemGrade.COMMON:
					return LocalizationDB.Dynamic(header);
				case ItemGrade.UNCOMMON:
					return LocalizationDB.Dynamic("고급");
				case ItemGrade.RARE:
					return LocalizationDB.Dynamic("희귀");
				case ItemGrade.EPIC:
					return LocalizationDB.Dynamic("영웅");
				case ItemGrade.LEGEND:
					return LocalizationDB.Dynamic("전설");
			}

			return string.Empty;
		}
    }
}
