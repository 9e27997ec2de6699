/*
 * Shows a value from 0 to 100, taken from the cursor's vertical position, as digit sprites.
 * OnEnable collects the child UISprites in reverse name order. Each frame, Update maps the
 * cursor's local y to the value, and SetNumber writes it one digit per sprite, starting with the
 * ones digit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GachaNumberEffect : MonoBehaviour {
    const string SPRITE_NAME_FORMAT = "Gacha_Num_{0}";

    const float minY = -200;
    const float maxY = +200;

    public Transform cursor;
    public List<UISprite> numbers;

    public void OnEnable() {
        numbers = new List<UISprite>(GetComponentsInChildren<UISprite>());
        // Descending name order puts the sprite with the greatest name at index 0, and that slot
        // receives the ones digit.
        numbers.Sort((x, y) => y.name.CompareTo(x.name));

        // Without a cursor the component turns itself off, so Update never runs.
        if(cursor == null) {
            enabled = false;
        }
    }

    private void SetNumber(int number) {
        for(int i = 0; i < numbers.Count; number /= 10, i++) {
            if(numbers.Count <= i || numbers[i] == null) {
                break;
            }

            // Leading zeros are hidden, and a value of zero shows a single 0 in slot 0. Example
            // 47: slot 0 shows 7, slot 1 shows 4, slot 2 is hidden. A negative value hides every
            // slot.
            bool visible = number > 0 || (i == 0 && number == 0);
            numbers[i].enabled = visible;
            if(visible) {
                // The digit is padded to two characters before it goes into the sprite name.
                numbers[i].spriteName = string.Format(SPRITE_NAME_FORMAT, (number % 10).ToString().PadLeft(2, '0'));
            }
        }
    }

    public void Update() {
        // Maps y from -200..+200 onto 0..100, e.g. y 0 gives (0+200)/400*100 = 50. The result is
        // not clamped.
        SetNumber(Mathf.RoundToInt(((cursor.transform.localPosition.y - minY) / 400) * 100));
    }
}
