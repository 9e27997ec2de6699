/*
 * Shows a character's profile texture and grade by hiding each grade object from index grade
 * onward.
 */
using UnityEngine;

public class CharacterPackItem : MonoBehaviour 
{
    public UITexture profile_texture;
    public GameObject[] grade;

    public void init(Texture2D texture, int grade)
    {
        profile_texture.mainTexture = texture;
        SetGrade(grade);
    }
    
    /// <summary>
    /// 캐릭터 등급에 따른 표시 갯수 
    /// </summary>
    /// <param name="grade"></param>
    private void SetGrade(int grade)
    {
        // Example: grade 3 with five objects hides indices 3 and 4, and indices 0 to 2 keep
        // whatever state the prefab gave them.
        for (int i = grade; i < this.grade.Length; i++)
        {
            this.grade[i].SetActive(false);
        }
    }


}
