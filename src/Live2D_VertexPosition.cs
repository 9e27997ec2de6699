/*
 * Each frame moves the Eye_FX child to vertex vertex_num of the eyefx drawable, so the effect
 * follows that point of the mesh; vertex_num must lie within its vertex count.
 */
using UnityEngine;
using Live2D.Cubism.Rendering;
using Live2D.Cubism.Core;

public class Live2D_VertexPosition : MonoBehaviour
{
  CubismDrawable draw;
  public int vertex_num;
  Vector3[] vertexPositions;
  GameObject eyeFx;


  void Start()
  {
    draw = GameUtil.Bind<CubismDrawable>(this.transform, "Drawables/eyefx");
    eyeFx = this.transform.Find("Eye_FX").gameObject;
  }

  void Update()
  {
    if (draw != null && eyeFx != null)
    {
      vertexPositions = draw.VertexPositions;
      eyeFx.transform.localPosition = new Vector3(vertexPositions[vertex_num].x, vertexPositions[vertex_num].y, vertexPositions[vertex_num].z);
    }
  }
}
