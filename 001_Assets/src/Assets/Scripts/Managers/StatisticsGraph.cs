/*
 * Plots one of three stored score series as a line chart: each Show call clones a segment
 * template, a dot template and a label template under the line template's parent and places the
 * clones from anchor transforms. The constructor copies the three input arrays in reverse order
 * into fixed arrays of 7, 4 and 10 entries. Later, the array length alone decides which X labels
 * are written and which stored array hides dots. DrawGraphLine runs position calculation, dots,
 * segments, then Y and X labels, and adds every clone to the public lists. CleanUp must run before
 * the next Show, because segment i is paired with positions i and i+1 by list index.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatisticsGraph
{
    /// <summary>
    /// Template that DrawGraphLine clones once per segment; its parent becomes m_Root, the parent
    /// of every clone this class makes.
    /// </summary>
    public LineRenderer m_GraphLine;
    Transform m_Root;

    Texture m_GraphTexture;

    Transform m_AncorTopLeft = null;
    Transform m_AncorBottomRight = null;
    Transform m_Dot = null;

	/// <summary>
	/// Chooses the Y scale: true gives 1000 points per label step, false gives 250; set from the
	/// constructor's bDevelopment argument.
	/// </summary>
	bool m_bDailyGraphDivider;

    const float GRAPH_DIVIDER_HIGHSCORE = 250.0f;
	const float GRAPH_DIVIDER_DAILY = 1000.0f;
	
	// graph scales
	Transform m_LabelYAncorBottom;
	Transform m_LabelYAncorTop;
	TextMesh m_YLabel;
	TextMesh m_XLabelLeft;
	TextMesh m_XLabelRight;
    Texture m_YLabelTexture = null;
	
	string m_CreationDate;
	
	/// <summary>
	/// Expected series lengths; DrawXLabels and DrawGraphDots compare the array length against
	/// these to tell which series is drawn, so the three values must stay distinct.
	/// </summary>
	const int DAY_DOTS = 7;
	const int WEEK_DOTS = 4;
	const int ALLTIME_DOTS = 10;
	
	const string CURRENT_DISPLAYED = "graph_time_frame_days";
	const string RECENT_DISPLAYED = "graph_time_frame_weeks";
	const string ALLTIME_DISPLAYED = "Alltime";
	const string TODAY_DISPLAYED = "tutorial_graphic_text_today";
	const string THIS_WEEK_DISPLAYED = "tutorial_graphic_text_recent";
	
    /// <summary>
    /// Every clone made by a draw lands in one of these lists; CleanUp destroys them all and
    /// empties the lists.
    /// </summary>
    public List<LineRenderer> m_GraphList = new List<LineRenderer>();
    public List<Transform> m_GraphDotList = new List<Transform>();
	public List<Transform> m_GraphLabelDotList = new List<Transform>();
	public List<TextMesh> m_YLabelList = new List<TextMesh>();

    /// <summary>
    /// Stored series in plotting order, index 0 at the left edge; a negative entry hides its dot
    /// and, past index 0, gets an interpolated height.
    /// </summary>
    private int[] m_iLast7DayScores = new int[7];
    private int[] m_iLast4WeeksScores = new int[4];
	private int[] m_iAlltimeScores = new int[10];

    /// <summary>
    /// Ancors needs the plot's top-left and bottom-right at 0 and 1; LabelAncors needs the Y-scale
    /// bottom and top at 0 and 1; strDate must be parseable by DateTime.Parse for the all-time X
    /// label.
    /// </summary>
    public StatisticsGraph(LineRenderer line, Texture colorTexture, Transform[] Ancors,
                    int[] iLast7Days,
                    int[] iLast4Weeks, int[] iAlltime, Transform smallDot, bool bDevelopment,
					Transform[] LabelAncors, TextMesh YLabel, TextMesh XLabelLeft, TextMesh XLabelRight, Texture YLabelTexture, string strDate)
    {
        m_GraphLine = line;
        m_Root = m_GraphLine.transform.parent;
        m_GraphTexture = colorTexture;
		m_YLabelTexture = YLabelTexture;
		
        m_AncorTopLeft = Ancors[0];
        m_AncorBottomRight = Ancors[1];
        m_Dot = smallDot;

		m_bDailyGraphDivider = bDevelopment;
		
		// init scales
		m_LabelYAncorBottom = LabelAncors[0];
		m_LabelYAncorTop = LabelAncors[1];
        m_YLabel = YLabel;
		m_XLabelLeft = XLabelLeft;
		m_XLabelRight = XLabelRight;
		m_CreationDate = strDate;
		
        // convert to base0 array
        int i = 0;
        for (int j = iLast7Days.Length - 1; j >= 0; --j)
        {
            m_iLast7DayScores[i++] = iLast7Days[j];
        }
        i = 0;
        for (int j = m_iLast4WeeksScores.Length - 1; j >= 0; --j)
        {
            m_iLast4WeeksScores[i++] = iLast4Weeks[j];
        }
        i = 0;
        for (int j = m_iAlltimeScores.Length - 1; j >= 0; --j)
        {
            m_iAlltimeScores[i++] = iAlltime[j];
        }
    }

    /// <summary>
    /// Destroys every clone from the last draw; the templates passed to the constructor are not in
    /// the lists and stay.
    /// </summary>
    public void CleanUp()
    {
        for (int i = 0; i < m_GraphList.Count; i++)
        {
            GameObject.Destroy(m_GraphList[i].gameObject);
        }

        for (int i = 0; i < m_GraphDotList.Count; i++)
        {
            GameObject.Destroy(m_GraphDotList[i].gameObject);
        }
		
		for (int i = 0; i < m_YLabelList.Count; i++)
		{
			GameObject.Destroy(m_YLabelList[i].gameObject);
		}
		
		for (int i = 0; i < m_GraphLabelDotList.Count; i++)
		{
			GameObject.Destroy(m_GraphLabelDotList[i].gameObject);
		}

        m_GraphLabelDotList.Clear();
        m_GraphList.Clear();
        m_GraphDotList.Clear();
		m_YLabelList.Clear();
    }

    public void ShowCurrentGraph()
    {
        DrawGraphLine(m_iLast7DayScores);
    }

    public void ShowAlltimeGraph()
    {
        DrawGraphLine(m_iAlltimeScores);
    }

    public void ShowRecentGraph()
    {
        DrawGraphLine(m_iLast4WeeksScores);
    }

    /// <summary>
    /// Draws n scores as n dots joined by n-1 cloned segments. Returns false only when the line
    /// template is null, which is checked before the first clone.
    /// </summary>
    private bool DrawGraphLine(int[] iScores)
    {
        // create needed count of graph lines
        for (int i = 0; i < iScores.Length - 1; i++)
        {
            if (m_GraphLine == null)
            {
                Debug.LogError("DrawGraphLine error! : m_GraphLine");
                return false;
            }
            LineRenderer line = (LineRenderer)GameObject.Instantiate(m_GraphLine, m_GraphLine.transform.position, m_GraphLine.transform.rotation);

            line.transform.parent = m_Root;

            // Each segment has exactly two vertices, filled below from consecutive dot positions.
            line.SetVertexCount(2);
            line.renderer.material.mainTexture = m_GraphTexture;
            m_GraphList.Add(line);
        }

        // calculate positions
        List<Vector3> vPositionList = new List<Vector3>();
        // Positions are offsets added to the template dot's local position, with x starting at 0
        // on the left.
        CalculateGraphPositions(iScores, ref vPositionList);

        // draw the dots
        DrawGraphDots(vPositionList);
		
		// draw the line connetected to the dots
        for (int i = 0; i < m_GraphList.Count; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                m_GraphList[i].SetPosition(j, vPositionList[i + j]);
            }
        }
		
		// draw labels
		DrawYLabels();
		
		DrawXLabels(iScores);
		
		return true;
    }
	
	/// <summary>
	/// Builds 11 labels for 0 to 10 scale steps, spaced by a tenth of the world height between the
	/// two label anchors. With the 250 divider they read 0, 250, ..., 2500, each at the height
	/// CalculateGraphPositions gives that score.
	/// </summary>
	private void DrawYLabels()
	{
		Vector3 vDistance = m_LabelYAncorTop.position;
		float yDist = (vDistance.y - m_LabelYAncorBottom.position.y) / 10;
		
		for (int i = 0; i < 11; ++i)
		{
			TextMesh label = (TextMesh)GameObject.Instantiate(m_YLabel, m_YLabel.transform.position, m_YLabel.transform.rotation);
			
			// Clones are switched on whatever the template's renderer state is.
			label.renderer.enabled = true;
			
			label.transform.parent = m_Root;
			label.transform.Translate(0, i * yDist, 0);
			
            int graphScale = 0;
            if (m_bDailyGraphDivider)
            {
                graphScale = i * (int)GRAPH_DIVIDER_DAILY;
            }
            else
            {
                graphScale = i * (int)GRAPH_DIVIDER_HIGHSCORE;
            }

			label.text = graphScale.ToString();
			
			m_YLabelList.Add(label);
		}
	}

    /// <summary>
    /// Picks both X texts from the series length. Lengths 7 and 4 use localized keys. Length 10
    /// puts the parsed creation date on the left as day.month.year, with two-digit day and month.
    /// Any other length leaves both texts empty.
    /// </summary>
    private void DrawXLabels(int[] iScores)
    {
        string left;
        string right = "";
        left = "";

        if (iScores.Length == DAY_DOTS)
        {
            left = HelperFunctions.GetLocalization().GetLocalized(CURRENT_DISPLAYED);
			right = HelperFunctions.GetLocalization().GetLocalized(TODAY_DISPLAYED);
        }
        else if(iScores.Length == WEEK_DOTS)
        {
            left = HelperFunctions.GetLocalization().GetLocalized(RECENT_DISPLAYED);
			right = HelperFunctions.GetLocalization().GetLocalized(THIS_WEEK_DISPLAYED);
        }
        else if(iScores.Length == ALLTIME_DOTS)
        {
			// DateTime.Parse follows the current culture and throws a FormatException if
			// m_CreationDate cannot be parsed.
			System.DateTime date = System.DateTime.Parse(m_CreationDate);
			
            left = date.Day.ToString("00") + "." + date.Month.ToString("00") + "." + date.Year.ToString("00");       
			right = HelperFunctions.GetLocalization().GetLocalized(TODAY_DISPLAYED);
		}
		
		m_XLabelLeft.text = left;
		m_XLabelRight.text = right;
	}

    /// <summary>
    /// Fills positionList with one offset per score. x steps evenly across the plot width, so 7
    /// scores over a width of 6 units give 1 unit per step. y is score / divider * yDist, so a
    /// score equal to the divider rises one label step; for example, 500 with the 250 divider gives
    /// 2 * yDist, level with the label 500.
    /// </summary>
    private void CalculateGraphPositions(int[] iScores, ref List<Vector3> positionList)
    {
        // assumption: the graph scale is linear over all displayed scores

        // calculate x distances
        Vector3 vDistance = m_AncorBottomRight.position;
        int iDottCount = iScores.Length;
        float xDist = (vDistance.x - m_AncorTopLeft.position.x) / (iDottCount - 1);

        // calculate y distances
        vDistance = m_LabelYAncorTop.position;
        float yDist = (vDistance.y - m_LabelYAncorBottom.position.y) / 10;
		
		float divider = 1;
		if (m_bDailyGraphDivider) 
		{
			divider = GRAPH_DIVIDER_DAILY;
		}
		else
		{
			divider = GRAPH_DIVIDER_HIGHSCORE;
		}

        // calculate positions according to scales
        for (int i = 0; i < iDottCount; i++)
        {
            Vector3 vCurrentPos = new Vector3();
            vCurrentPos.x = i * xDist;


            // Both branches hold the same steps; the flag only matters through divider, chosen
            // above.
            if (m_bDailyGraphDivider)
            {
                if (i >= 0)
                {
                    // got a true 0 score? -> interpolate point to be right on the graph!
                    if (iScores[i] <= 0 && i > 0)
                    {
                        // intelligente berechnung
                        int iLeftPrevPos = -1;
                        // A score of 0 or below after index 0 gets an interpolated height. Left
                        // search walks j down from i-1 to the nearest score >= 0 (0 counts) and
                        // keeps it; if there is none, j ends at -1 and iLeftPrevPos stays -1.
                        bool bStop = false;
                        int j = i;
                        while (!bStop)
                        {
                            j--;

                            if (j < 0)
                            {
                                bStop = true;
                            }

                            if (!bStop && iScores[j] >= 0)
                            {
                                iLeftPrevPos = (int)iScores[j];
                                bStop = true;
                            }
                        }
                        // j now points one past the left neighbour, or to 0 if none was found.
                        j++;

                        int iRightPrevPos = -1;
                        bStop = false;
                        // Right search starts at i itself, so a score of exactly 0 at i is its own
                        // right neighbour. A negative score moves s right to the first score >= 0,
                        // or to iScores.Length with iRightPrevPos left at -1.
                        int s = i;
                        while (!bStop)
                        {
                            if (s >= iScores.Length)
                            {
                                bStop = true;
                            }

                            if (!bStop && iScores[s] >= 0)
                            {
                                iRightPrevPos = (int)iScores[s];
                                bStop = true;
                            }
                            else
                            {
                                if (!bStop)
                                {
                                    s++;
                                }
                            }
                        }

                        bool bSlopeInc = false;
                        if (iRightPrevPos > iLeftPrevPos)
                        {
                            bSlopeInc = true;
                        }

                        // Example for {100, -1, 300} at i = 1: left is 100 with j = 1, right is
                        // 300 with s = 2, so iXRange is 1 and iYRange is 200. The slope rises and
                        // i equals j, so the start shifts to 0.5, giving 100 + 200 * 0.5 = 200.
                        int iXRange = s - j;
                        int iYRange = -1;
                        iYRange = iRightPrevPos - iLeftPrevPos;
                        int iValue = -1;

                        if (bSlopeInc)
                        {
                            float fPreviousGraphIndex = (float)j;

                            if ((float)i - fPreviousGraphIndex == 0)
                            {
                                fPreviousGraphIndex -= 0.5f;
                            }

                            float fSlope = (float)iYRange / (float)iXRange;
                            iValue = (int)(iLeftPrevPos + (fSlope * ((float)i - fPreviousGraphIndex)));

                        }
                        else
                        {
                            // iXRange is 0 only when score i is exactly 0 and score i-1 is >= 0,
                            // and that point then plots at 0.
                            if (iXRange != 0)
                            {
                                // Falling or flat case, using an integer slope: for {300, -1, 100}
                                // at i = 1, j = 1 and s = 2, so the value is 300 + (-200) * 1 =
                                // 100.
                                iValue = iLeftPrevPos + (iYRange / iXRange) * (i + 1 - j);
                            }
                            else
                            {
                                iValue = 0;
                            }
                        }

                        vCurrentPos.y = iValue / divider * yDist;
                    }
                    else
                    {
                        // Positive scores, and index 0 whatever its value, plot directly; a
                        // negative first score lands below the baseline, and DrawGraphDots hides
                        // its dot.
                        vCurrentPos.y = (float)iScores[i] / divider * yDist;
                    }
                }
            }
            else 
            {
                if (i >= 0)
                {
                    // got a true 0 score? -> interpolate point to be right on the graph!
                    if (iScores[i] <= 0 && i > 0)
                    {
                        // intelligente berechnung
                        int iLeftPrevPos = -1;
                        bool bStop = false;
                        int j = i;
                        while (!bStop)
                        {
                            j--;

                            if (j < 0)
                            {
                                bStop = true;
                            }

                            if (!bStop && iScores[j] >= 0)
                            {
                                iLeftPrevPos = (int)iScores[j];
                                bStop = true;
                            }
                        }
                        j++;

                        int iRightPrevPos = -1;
                        bStop = false;
                        int s = i;
                        while (!bStop)
                        {
                            if (s >= iScores.Length)
                            {
                                bStop = true;
                            }

                            if (!bStop && iScores[s] >= 0)
                            {
                                iRightPrevPos = (int)iScores[s];
                                bStop = true;
                            }
                            else
                            {
                                if (!bStop)
                                {
                                    s++;
                                }
                            }
                        }

                        bool bSlopeInc = false;
                        if (iRightPrevPos > iLeftPrevPos)
                        {
                            bSlopeInc = true;
                        }

                        int iXRange = s - j;
                        int iYRange = -1;
                        iYRange = iRightPrevPos - iLeftPrevPos;
                        int iValue = -1;

                        if (bSlopeInc)
                        {
                            float fPreviousGraphIndex = (float)j;

                            if ((float)i - fPreviousGraphIndex == 0)
                            {
                                fPreviousGraphIndex -= 0.5f;
                            }

                            float fSlope = (float)iYRange / (float)iXRange;
                            iValue = (int)(iLeftPrevPos + (fSlope * ((float)i - fPreviousGraphIndex)));

                        }
                        else
                        {
                            if (iXRange != 0)
                            {
                                iValue = iLeftPrevPos + (iYRange / iXRange) * (i + 1 - j);
                            }
                            else
                            {
                                iValue = 0;
                            }
                        }

                        vCurrentPos.y = iValue / divider * yDist;
                    }
                    else
                    {
                        vCurrentPos.y = (float)iScores[i] / divider * yDist;
                    }
                }
            }

            // Points are appended in index order, so positionList[i] belongs to iScores[i].
            positionList.Add(vCurrentPos);
        }
    }

    /// <summary>
    /// Places one dot per position, then a second row of dots along the X axis. Hiding reads the
    /// stored array chosen by the list's length, which matches the drawn series because each Show
    /// passes one of those arrays.
    /// </summary>
    private void DrawGraphDots(List<Vector3> positionList)
    {
        // draw dotts for each scores
        for (int i = 0; i < positionList.Count; i++)
        {
            // Cloned at the template's world position, then reparented, which keeps that world
            // position; the offset is added to the resulting local position and z is lowered by
            // 10.
            Transform dot = (Transform)GameObject.Instantiate(m_Dot, m_Dot.position, m_Dot.rotation);
            dot.parent = m_Root;
            dot.localPosition += positionList[i];
            dot.localPosition = dot.localPosition + new Vector3(0, 0, -10);

            m_GraphDotList.Add(dot);

            switch(positionList.Count)
            {
                case DAY_DOTS:
                    if (m_iLast7DayScores[i] < 0)
                    {
                        dot.renderer.enabled = false;
                    }
                    break;
                case WEEK_DOTS:
                    if (m_iLast4WeeksScores[i] < 0)
                    {
                        dot.renderer.enabled = false;
                    }
                    break;
                case ALLTIME_DOTS:
                    if (m_iAlltimeScores[i] < 0)
                    {
                        dot.renderer.enabled = false;
                    }
                    break;
                default:
                    // Reached only for a length other than 7, 4 or 10; all those dots stay
                    // visible.
                    Debug.Log("cnt: " + positionList.Count);
                    break;
            }
        }
		
		// dots at labels
		for (int i = 0; i < positionList.Count; ++i)
		{
			Transform labelDot = (Transform)GameObject.Instantiate(m_Dot, m_Dot.position, m_Dot.rotation);
			labelDot.parent = m_Root;
			
			labelDot.renderer.material.mainTexture = m_YLabelTexture;
			
			// get the position
			Vector3 vCurrentPos = new Vector3();
			vCurrentPos.x = positionList[i].x + labelDot.localPosition.x;
			
			vCurrentPos.y = labelDot.localPosition.y;
			vCurrentPos.z = labelDot.localPosition.z - 10;
			
			// for the endpoint we have to make sure the dot is visible
			if (i == positionList.Count - 1)
			{
				labelDot.localScale *= 2.0f;
			}
			
			labelDot.localPosition = vCurrentPos;
			m_GraphLabelDotList.Add(labelDot);
		}
    }
}
