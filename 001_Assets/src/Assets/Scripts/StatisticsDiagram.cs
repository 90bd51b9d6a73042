/*
 * Shapes an eight-vertex mesh into a chart of four scores and marks it with dots and an outline.
 * The constructor stores the mesh, its anchors and two score arrays, read in the order logic,
 * calc, memory, vision. Each Show call scales the anchors into new vertex positions, writes them
 * to the mesh, then clones four dots and eight outline segments from templates. CleanUp destroys
 * those clones and must run before the next Show, since the drawing code addresses list entries 0
 * to 3 and 0 to 7 directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatisticsDiagram
{
    public Transform m_DiagramMesh;
    Texture m_DiagramTexture;
	Texture m_DiagramDotTexture;
	
    MeshFilter m_DiagramMeshFilter = null;
    Mesh m_Mesh = null;

    /// <summary>
    /// The constructor replaces this array, and the caller's array needs at least nine entries: 0
    /// to 7 shape the vertices and 8 is the spawn point for dots and outline segments.
    /// </summary>
    Transform[] m_DiagramAncors = new Transform[8];
	Transform m_DiagramDot;
	LineRenderer m_DiagramOutline;
	
	private int[] m_iAllTimeScores;
    private int[] m_iCurrentScores;
	
    private List<Transform> m_DotList = new List<Transform>();
    public List<LineRenderer> m_OutlineList = new List<LineRenderer>();

    /// <summary>
    /// A score of 2500 gives scale factor 1, placing its vertex at a tenth of its anchor's local
    /// position.
    /// </summary>
    const float DIAGRAM_DIVIDER = 2500.0f;
    /// <summary>
    /// Each odd vertex sits between two scores at a quarter of their sum.
    /// </summary>
    const float REDUCE_FACTOR = 4;

    public StatisticsDiagram(Transform tMesh, Texture colorTexture, Transform[] tAncors, 
						int[] iCurrentScores, int[] iAllTimeScores,
						Transform diagramDot, Texture dotTexture, LineRenderer outline)
    {
        m_DiagramMesh = tMesh;
        m_DiagramTexture = colorTexture;
        m_DiagramAncors = tAncors;

        m_DiagramMesh.renderer.material.mainTexture = m_DiagramTexture;
        m_DiagramMeshFilter = (MeshFilter)m_DiagramMesh.GetComponent("MeshFilter");
        m_Mesh = m_DiagramMeshFilter.mesh;

        m_DiagramDot = diagramDot;
		m_DiagramDotTexture = dotTexture;
        m_DiagramOutline = outline;

        m_iCurrentScores = iCurrentScores;
        m_iAllTimeScores = iAllTimeScores;
    }

    /// <summary>
    /// Dot entries that Unity reports as null are skipped before Destroy.
    /// </summary>
    public void CleanUp()
    {
        for (int i = 0; i < m_OutlineList.Count; i++)
        {
            GameObject.Destroy(m_OutlineList[i].gameObject);
        }

        for (int i = 0; i < m_DotList.Count; i++)
        {
            if (m_DotList[i])
            {
                GameObject.Destroy(m_DotList[i].gameObject);
            }
        }

        m_OutlineList.Clear();
        m_DotList.Clear();
    }

    public void ShowCurrentDiagram()
    {
        DrawDiagramMesh(m_iCurrentScores[0],
                        m_iCurrentScores[1],
                        m_iCurrentScores[2],
                        m_iCurrentScores[3]);
    }

    public void ShowAlltimeDiagram()
    {
        DrawDiagramMesh(m_iAllTimeScores[0],
                        m_iAllTimeScores[1],
                        m_iAllTimeScores[2],
                        m_iAllTimeScores[3]);
    }

    /// <summary>
    /// Even vertices take one score each (0 calc, 2 vision, 4 memory, 6 logic), and each odd vertex
    /// takes half the mean of its two neighbours. For example, calc 2000 and vision 1000 give
    /// factors 0.8 and 0.4, and (1000 + 2000) / 4 / 2500 = 0.3 between them.
    /// </summary>
    private void DrawDiagramMesh(int iAvgLogicScore, int iAvgCalcScore, int iAvgMemoryScore, int iAvgVisionScore)
    {
        float[] fScaleFactor = new float[8];
        // Mesh.vertices returns a copy, so the edited array is assigned back below. The loop
        // indexes anchors and factors by vertex, so the mesh can have at most eight vertices.
        Vector3[] newVertices = new Vector3[m_Mesh.vertices.Length];
        newVertices = m_Mesh.vertices;

        fScaleFactor[0] = (float)iAvgCalcScore/DIAGRAM_DIVIDER;
        fScaleFactor[1] = ((float)iAvgVisionScore + iAvgCalcScore)/REDUCE_FACTOR/DIAGRAM_DIVIDER;
        fScaleFactor[2] = (float)iAvgVisionScore/DIAGRAM_DIVIDER;
        fScaleFactor[3] = ((float)iAvgMemoryScore + iAvgVisionScore)/REDUCE_FACTOR/DIAGRAM_DIVIDER;
        fScaleFactor[4] = (float)iAvgMemoryScore/DIAGRAM_DIVIDER;
        fScaleFactor[5] = ((float)iAvgLogicScore + iAvgMemoryScore)/REDUCE_FACTOR/DIAGRAM_DIVIDER;
        fScaleFactor[6] = (float)iAvgLogicScore/DIAGRAM_DIVIDER;
        fScaleFactor[7] = ((float)iAvgCalcScore + iAvgLogicScore)/REDUCE_FACTOR/DIAGRAM_DIVIDER;

        for (int i = 0; i < newVertices.Length; i++)
        {
            newVertices[i].x = m_DiagramAncors[i].localPosition.x / 10 * fScaleFactor[i];
            newVertices[i].y = m_DiagramAncors[i].localPosition.y / 10 * fScaleFactor[i];
            newVertices[i].z = m_DiagramAncors[i].localPosition.z / 10 * fScaleFactor[i];
        }

        m_Mesh.vertices = newVertices;

        DrawDots(newVertices[6], newVertices[4], newVertices[2], newVertices[0]);
        DrawOutline(newVertices);
    }

    /// <summary>
    /// Dots are cloned at anchor 8 and reparented under the mesh, then shifted by their vertex and
    /// one unit up in z. Slots 0 to 3 are used directly, so the list must be empty on entry.
    /// </summary>
    private void DrawDots(Vector3 vNorth, Vector3 vEast, Vector3 vSouth, Vector3 vWest)
    {
		for (int i = 0; i < 4; ++i)
		{
			Transform dot = (Transform)GameObject.Instantiate(m_DiagramDot, m_DiagramAncors[8].position, m_DiagramDot.rotation);
			dot.parent = m_DiagramMesh;
			dot.renderer.enabled = true;
			dot.renderer.material.mainTexture = m_DiagramDotTexture;

			m_DotList.Add(dot);
		}

        Vector3 vPos = m_DotList[0].localPosition + vNorth;
		++vPos.z;
        m_DotList[0].localPosition = vPos;
        vPos = m_DotList[1].localPosition + vEast;
		++vPos.z;
        m_DotList[1].localPosition = vPos;
        vPos = m_DotList[2].localPosition + vSouth;
		++vPos.z;
        m_DotList[2].localPosition = vPos;
        vPos = m_DotList[3].localPosition + vWest;
		++vPos.z;
        m_DotList[3].localPosition = vPos;
    }
	
	/// <summary>
	/// Builds a closed ring of eight segments: segment k runs from vertex k to k+1 and segment 7
	/// returns to vertex 0. Endpoints are scaled by 9.9 in each segment's local space, and the
	/// segments are parented to the mesh's parent and rotated to (0, 180, 180).
	/// </summary>
	private void DrawOutline(Vector3[] vVectors)
	{
		for (int i = 0; i < 8; ++i)
		{
			LineRenderer outline = (LineRenderer)GameObject.Instantiate(m_DiagramOutline,
																m_DiagramAncors[8].position,
																m_DiagramOutline.transform.rotation);
			outline.SetVertexCount(2);

            // A missing mesh or parent logs an error and returns before any endpoints are set.
            if (m_DiagramMesh == null || m_DiagramMesh.parent == null)
            {
                Debug.LogError("draw outline error: mDiagramMesh or\0 m_DiagramMesh.parent");
                return;
            }

            outline.transform.parent = m_DiagramMesh.parent;

            Vector3 rotation = new Vector3(0, 180, 180);
            outline.transform.eulerAngles = rotation;

			outline.useWorldSpace = false;
			m_OutlineList.Add(outline);
		}

		const float OUTLINE_FACTOR = 9.9f;
        m_OutlineList[0].SetPosition(0, vVectors[0] * OUTLINE_FACTOR);
        m_OutlineList[0].SetPosition(1, vVectors[1] * OUTLINE_FACTOR);
        m_OutlineList[1].SetPosition(0, vVectors[1] * OUTLINE_FACTOR);
        m_OutlineList[1].SetPosition(1, vVectors[2] * OUTLINE_FACTOR);
        m_OutlineList[2].SetPosition(0, vVectors[2] * OUTLINE_FACTOR);
        m_OutlineList[2].SetPosition(1, vVectors[3] * OUTLINE_FACTOR);
        m_OutlineList[3].SetPosition(0, vVectors[3] * OUTLINE_FACTOR);
        m_OutlineList[3].SetPosition(1, vVectors[4] * OUTLINE_FACTOR);
        m_OutlineList[4].SetPosition(0, vVectors[4] * OUTLINE_FACTOR);
        m_OutlineList[4].SetPosition(1, vVectors[5] * OUTLINE_FACTOR);
        m_OutlineList[5].SetPosition(0, vVectors[5] * OUTLINE_FACTOR);
        m_OutlineList[5].SetPosition(1, vVectors[6] * OUTLINE_FACTOR);
        m_OutlineList[6].SetPosition(0, vVectors[6] * OUTLINE_FACTOR);
        m_OutlineList[6].SetPosition(1, vVectors[7] * OUTLINE_FACTOR);
        m_OutlineList[7].SetPosition(0, vVectors[7] * OUTLINE_FACTOR);
        m_OutlineList[7].SetPosition(1, vVectors[0] * OUTLINE_FACTOR);
	}
}
