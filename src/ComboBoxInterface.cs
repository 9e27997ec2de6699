/*
 * Contract for a combo box of named items, each added with a callback, that can be selected or
 * updated by name or index, sized, styled, shown or hidden.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public interface ComboBoxInterface
{
    void SetMaxRow(int size);

    void UpdateSelection(string name);
    void UpdateSelection(int index);

    void SelectItem(string name);
    void SelectItem(int index);

    string SelectedItem { get; }
    int GetIndexOfItem(string name);

    List<string> GetItemNames();

    int Count { get; }

    void AddItem(string name, Action callback);
    void RemoveItem(string name);
    void ClearAllItem();

    void SetSize(Vector2 size);

    void SetFontSize(int fontSize);

    void Show();
    void Hide();
}
