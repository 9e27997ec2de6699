/*
 * Base for tabbed panels. Show records a category and activates the object, while ShowBack reuses
 * the last category. Both render only once RequestData invokes its callback.
 */
using System;
using UnityEngine;


public abstract class ContainerView : MonoBehaviour
{
    public ContainerTab containerType;

    protected ContainerView()
    {
    }

    public int selectedCategory
    {
        get;
        set;
    }

    public void Show(int category)
    {
        selectedCategory = category;

        gameObject.SetActive(true);

        ShowCategory();
    }

    public void ShowBack()
    {
        gameObject.SetActive(true);
       
        ShowCategory();
    }
    
    private void ShowCategory()
    {
        RequestData(delegate(bool result)
            {
                ShowCategory(selectedCategory);
            });
    }

    public abstract void ShowCategory(int category);

    /// <summary>
    /// The default never calls the callback, so ShowCategory(int) runs only when a subclass
    /// overrides this method and invokes it. The bool result is ignored.
    /// </summary>
    protected virtual void RequestData(Action<bool> callback)
    {
        
    }
}
