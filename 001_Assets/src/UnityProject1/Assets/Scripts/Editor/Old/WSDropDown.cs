/*
 * Runs a scrollable drop-down list made of ButtonScript objects. AddEntry clones a template entry
 * for each string. The buttons report presses back through ButtonDown and ButtonRelease, keyed by
 * the identifier strings set in Start and AddEntry. Opening and closing move the controls 1000
 * units along x and swap the alpha mask through the control center. Arrow-button scrolling
 * animates for a fixed time in Update, and slider dragging moves entries in Update until OnGUI or
 * ButtonRelease sees the release. Both scroll paths end in SnapToGrid, which places the slider and
 * entries from the shared top-entry index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class DropdownScript : CBGInterface 
{
  public ButtonScript m_UpButton;
  public ButtonScript m_DownButton;
  public ButtonScript DropdownButton;
  public ButtonScript m_SelectedEntry;
  public ButtonScript m_Sliderbar;
  public ButtonScript m_EntryReference;
  public TextMesh m_SelectedText;

  public Transform m_Root;
  public Transform m_BottomSliderAnchor;
  public Transform m_TopSliderAnchor;
  public Transform m_BottomTextAnchor;
  public Transform m_TopTextAnchor;
  public Transform m_DropDownBG_Mask;
  
  public Texture[] m_AlphaMask;

  public CBGInterface m_ParentScript = null;
  
  WS_ControlCenter m_ControlCenter = null;

  bool m_bIsSliderDragged;
  bool m_bAnimateScrolling;
  bool m_bActive;
  bool m_bMoveUp;
  
  int  m_iSelectedItemIndex;
  /// <summary>
  /// Equals one minus the index of the entry in the top visible row. It runs from 1 at the start of
  /// the list down to 9 - Count at the end; with 12 entries it spans 1 to -3.
  /// </summary>
  int  m_TopEntryIndex;

  /// <summary>
  /// Length in seconds of one arrow-button scroll step; Update scales each frame's movement by
  /// deltaTime divided by this value.
  /// </summary>
  float m_fStartScrollAnimationTime = 0.2f;
  float m_fScrollAnimationTime;
  
  float m_fSliderBarDistance;
  /// <summary>
  /// Slider travel for one row of scrolling, recomputed by AddEntry.
  /// </summary>
  float m_fSliderBarStepSize;
  float m_fTextStepSize;

  /// <summary>
  /// Slider travel accumulated over the current scroll animation.
  /// </summary>
  float MovedDistance;
  
  Vector3 m_vOldMousePos;
  Vector3 m_StepSize;
  Vector3 ScrollSpeedPerSecond;

  List<ButtonScript> m_ListEntrys = new List<ButtonScript>();
  
	// Use this for initialization
	void Start () 
  {
    m_UpButton.m_CallbackComponent    =  this;
    m_UpButton.m_strIdent             = "scroll";
    m_UpButton.m_strCallbackParam     =  "up";

    m_DownButton.m_strIdent           = "scroll";
    m_DownButton.m_strCallbackParam   =  "down";
    m_DownButton.m_CallbackComponent  =  this; 

    DropdownButton.m_CallbackComponent  =  this; 
    DropdownButton.m_strIdent           = "drop_down";
    DropdownButton.m_strCallbackParam   = "";


    m_Sliderbar.m_CallbackComponent     = this;
    m_Sliderbar.m_strIdent              = "slider";
    m_Sliderbar.m_strCallbackParam      = "";

    m_SelectedEntry.m_strIdent          = "selected";
    m_SelectedEntry.m_strCallbackParam  = "";
    m_SelectedEntry.m_CallbackComponent = this;
    
    

    // The two text anchors are nine row heights apart, which leaves eight visible rows between
    // them; the 8 used in AddEntry and SnapToGrid is that row count.
    m_StepSize = (m_TopTextAnchor.position - m_BottomTextAnchor.position)/9.0f;
    m_fSliderBarDistance = (m_TopSliderAnchor.position.y - m_BottomSliderAnchor.position.y);

    MoveDropDown(false);
  }
 
  void Update() 
  {

    if (!m_bActive) return;


    if(m_bIsSliderDragged)
    {
      Event e = Event.current;

      Vector3 where = new Vector3(e.mousePosition.x, e.mousePosition.y, m_Sliderbar.GetTransform().position.z - Camera.current.transform.position.z);

      Vector3 newpos = Camera.current.ScreenToWorldPoint(where);
      float differenceY = m_vOldMousePos.y - newpos.y;

      if (differenceY == 0) return;
    
      m_Sliderbar.GetTransform().position += new Vector3(0,differenceY,0);

      if(m_Sliderbar.GetTransform().position.y < m_BottomSliderAnchor.position.y)
        m_Sliderbar.GetTransform().position = m_BottomSliderAnchor.position;
      else if (m_Sliderbar.GetTransform().position.y > m_TopSliderAnchor.position.y)
        m_Sliderbar.GetTransform().position = m_TopSliderAnchor.position;

      m_vOldMousePos = newpos;

       // Converts slider travel into entry travel by the ratio of row height to slider step. With
       // a row height of 0.5 and a slider step of 0.25, a 0.1 slider move shifts the entries by
       // 0.2.
       float moveWayPoints = m_fTextStepSize * differenceY / m_fSliderBarStepSize;

      bool doSnap = false;

      if(moveWayPoints > 0)
      {
        // Compares at tenth-unit precision by truncating y*10. Returns when the first entry
        // already sits in the top row.
        if((int)(m_ListEntrys[0].GetTransform().position.y*10) == (int)((m_TopTextAnchor.position.y - m_StepSize.y)*10))
	        return;

        if((m_ListEntrys[0].GetTransform().position.y + moveWayPoints) <= m_TopTextAnchor.position.y - m_StepSize.y)
        {
          doSnap = true;
          // Pins the list at its start; SnapToGrid then puts entry 0 exactly in the top row.
          m_TopEntryIndex = 1;
        }
      }
      else
      {
        // Mirror check for the end of the list: returns when the last entry already sits in the
        // bottom row.
        if((int)(m_ListEntrys[m_ListEntrys.Count-1].GetTransform().position.y*10) == (int)((m_BottomTextAnchor.position.y+m_StepSize.y)*10))
	        return;

        if((m_ListEntrys[m_ListEntrys.Count-1].GetTransform().position.y + moveWayPoints) >= m_BottomTextAnchor.position.y + m_StepSize.y)
        {
          doSnap = true;
          // 9 - Count is the index at which the last entry lands in the bottom visible row.
          m_TopEntryIndex = -m_ListEntrys.Count+1+8;

        }
      }

      if(doSnap)
      {
        SnapToGrid();

      }
      else
      {
        // Otherwise entries shift opposite to the slider's move.
        for(int e2 = 0; e2 < m_ListEntrys.Count; e2++)
        {
          m_ListEntrys[e2].GetTransform().position -= new Vector3(0,moveWayPoints,0);
        }
      }  

       SetEntrysVisible();
    }
    else if (m_bAnimateScrolling)
    {

      float deltaTime = Time.deltaTime;

      m_fScrollAnimationTime -= deltaTime;
      if(m_fScrollAnimationTime < 0)
      {
        deltaTime -= m_fScrollAnimationTime;
        m_fScrollAnimationTime = 0;
      }

      if(m_fScrollAnimationTime <= 0)
      {
        m_bAnimateScrolling = false;
        m_UpButton.SetBlockTex(false);
        m_DownButton.SetBlockTex(false);
      }

      MovedDistance += m_fSliderBarStepSize * deltaTime/m_fStartScrollAnimationTime;

       float MoveDistance = m_fSliderBarStepSize * deltaTime/m_fStartScrollAnimationTime;



      if(m_fSliderBarStepSize < MovedDistance)

      {
        MoveDistance = MovedDistance - m_fSliderBarStepSize;
        MovedDistance -= ((m_fSliderBarStepSize * deltaTime/m_fStartScrollAnimationTime) + MoveDistance);

      }


      if(m_bMoveUp)
        m_Sliderbar.GetTransform().position += new Vector3(0,MoveDistance,0);
      else
        m_Sliderbar.GetTransform().position -= new Vector3(0,MoveDistance,0);

      if(m_Sliderbar.GetTransform().position.y < m_BottomSliderAnchor.position.y)
        m_Sliderbar.GetTransform().position = m_BottomSliderAnchor.position;
      else if (m_Sliderbar.GetTransform().position.y > m_TopSliderAnchor.position.y)
        m_Sliderbar.GetTransform().position = m_TopSliderAnchor.position;


      // Entries travel one row height over the full animation, opposite to the slider.
      for(int i = 0; i < m_ListEntrys.Count; i++)
      {
        if(m_bMoveUp)
          m_ListEntrys[i].GetTransform().position -= new Vector3(0,m_fTextStepSize * deltaTime/m_fStartScrollAnimationTime,0);
        else
          m_ListEntrys[i].GetTransform().position += new Vector3(0,m_fTextStepSize * deltaTime/m_fStartScrollAnimationTime,0);
      }

      // On the final frame, SnapToGrid places the slider and entries exactly for m_TopEntryIndex,
      // discarding drift left by the per-frame steps.
      if(!m_bAnimateScrolling)
      {
        SnapToGrid();
      }
     
      SetEntrysVisible();   
    }
  }
  
  public override void ButtonRelease(string strIdent, string strCallbackComp)
  {
    // A release anywhere ends a drag: the nearest row is computed from the slider position, then
    // everything snaps to it.
    if (m_bIsSliderDragged)
    {
      CalculateNearestElement();
      SnapToGrid();
      SetEntrysVisible();
      m_bIsSliderDragged = false;
    }

    // The drop-down button and the selected-entry box both toggle the list.
    if(strIdent.Equals("drop_down") || strIdent.Equals("selected"))
    {
      if(!m_bActive)
      {
        ActivateDropDown();
      }
      else
      {
        DeactivateDropDown();
      }
    }
    
  }
  
  public override void ButtonDown(string strIdent, string strCallbackParam)
  {    
    if(strIdent.Equals("slider"))
    { 
      m_bIsSliderDragged  = true;
      m_bAnimateScrolling = false;

      Event e = Event.current;
         
      // Projects the mouse at the slider's depth from the camera, so Update measures y changes in
      // world units.
      m_vOldMousePos  = Camera.current.ScreenToWorldPoint(new Vector3(e.mousePosition.x, e.mousePosition.y, m_Sliderbar.GetTransform().position.z - Camera.current.transform.position.z));
      
    }
    else if(strIdent.Equals("entrys"))
    {
      // The parameter is the list index that AddEntry stored as a string.
      int iEntryClicked = System.Convert.ToInt32(strCallbackParam);

      m_iSelectedItemIndex = iEntryClicked;
      m_SelectedText.text = m_ListEntrys[iEntryClicked].GetButtonText();

      DeactivateDropDown();

      // The parent is notified after the text is updated and the list is closed.
      m_ParentScript.CheckForCorrectDate();
    }
    else if (strIdent.Equals("scroll"))
    {
      // Up raises the index toward 1 and down lowers it. The slider anchor checks stop scrolling
      // past either end. The index changes at once, and Update animates the slider and entries to
      // match.
      m_bMoveUp = false;
      if (strCallbackParam.Equals("up"))
      {
        m_bMoveUp = true;
        if (m_Sliderbar.GetTransform().position.y >= m_TopSliderAnchor.position.y)
          return;

        m_TopEntryIndex++;
      }
      else
      {        
        if (m_Sliderbar.GetTransform().position.y <= m_BottomSliderAnchor.position.y)
          return;

        m_TopEntryIndex--;
      }

      // Arrow buttons stay blocked while the animation runs; Update unblocks them when the time
      // runs out.
      m_UpButton.SetBlockTex(true);
      m_DownButton.SetBlockTex(true);

      m_bAnimateScrolling     = true;
      m_fScrollAnimationTime  = m_fStartScrollAnimationTime;     
    }
  }

 public override void Exit(bool bRegular)
 {
  
  }

  public int GetSelectedItemIndex()
  {
    return m_iSelectedItemIndex;
  }
  
  public void OnGUI()
  {

    // catch "global" mouse-released event for slider
    if(!m_bIsSliderDragged)
      return;

    Event e = Event.current;

    // Left-button release only.
    bool button0Pressed = (e.type == EventType.mouseUp) & e.button == 0;

    if(button0Pressed && m_bIsSliderDragged)
    {
      CalculateNearestElement();
      SnapToGrid();
      SetEntrysVisible();
      m_bIsSliderDragged = false;
    }
  }

  public string GetSelectedItem()
  {
    return m_SelectedText.text;
  }

  public int AddEntry(string strEntryName)
  {
    Transform tmp = (Transform)GameObject.Instantiate(m_EntryReference.GetTransform());
    ButtonScript tmpButton = (ButtonScript)tmp.GetComponent(typeof(ButtonScript));

    tmpButton.SetButtonText(strEntryName);
    tmpButton.m_CallbackComponent = this;
    tmpButton.m_strIdent = "entrys";

    // This index string comes back to ButtonDown as the clicked entry's position in m_ListEntrys.
    tmpButton.m_strCallbackParam = m_ListEntrys.Count.ToString();

    tmpButton.GetTransform().parent = m_Root;
    // Puts entry n at n+1 rows below the top anchor, the row it takes when m_TopEntryIndex is 1.
    tmpButton.GetTransform().position = m_TopTextAnchor.position - m_StepSize * (m_ListEntrys.Count+1);
    tmpButton.GetTransform().Rotate(0,180,0);

    tmpButton.GetTransform().localScale = new Vector3(1,1,1);

    tmpButton.SetVisible(false,false);

    m_ListEntrys.Add(tmpButton);

    m_ListEntrys[m_ListEntrys.Count-1].SetVisible(false,false); 

    // Spreads the slider travel over the scroll positions beyond eight rows. For example, 12
    // entries give four steps of distance/4, while eight or fewer give one step of the full
    // distance.
    m_fSliderBarStepSize = m_fSliderBarDistance/Mathf.Max(1.0f, (float)m_ListEntrys.Count - 8);
    m_fTextStepSize      = m_StepSize.y;
    
    return m_ListEntrys.Count-1;
  }

  public void SetScale(Vector3 newScale)
  {

    for(int iIndex = 0; iIndex < m_ListEntrys.Count; iIndex++)
      m_ListEntrys[iIndex].GetTransform().localScale = newScale;
  }

  public void ClearEntryList()
  {
    for(int iIndex = 0; iIndex < m_ListEntrys.Count; iIndex++)
      GameObject.Destroy(m_ListEntrys[iIndex].GetTransform().gameObject);

    m_ListEntrys.Clear();
  }

  


  public void ActivateDropDown()
  {
    if (m_bActive == true)
      return;

    // The parent closes the other drop-downs before this one opens.
    m_ParentScript.DeactivateAllDropDowns();

    // Expects SetControlCenterScript to have been called, and m_AlphaMask to hold at least two
    // textures: index 0 while open, index 1 while closed.
    m_ControlCenter.SetAlphaMask(m_AlphaMask[0]);

    MoveDropDown(true);

    // Applies whatever m_TopEntryIndex holds, including a value set by SetSelectedItem.
    SnapToGrid();
    SetEntrysVisible();

    m_bActive = true;
  }

  public void DeactivateDropDown()
  {
    if (m_bActive == false)
      return;

    // Without a control center, the flag is cleared but nothing is moved.
    if (m_ControlCenter != null)
    {
      m_ControlCenter.SetAlphaMask(m_AlphaMask[1]);
      MoveDropDown(false);
    }

    m_bActive = false;
  }

  public void SetControlCenterScript(WS_ControlCenter script)
  {
    m_ControlCenter = script;
  }

  void MoveDropDown(bool bVisible)
  {
    // This guard keeps repeated calls from stacking the 1000-unit offset; the method also sets
    // m_bActive itself.
    if(m_bActive == bVisible)
      return;

    Vector3 pos = new Vector3(1000,0,0);
    if(!bVisible)
      pos *= -1;

    m_bActive = bVisible;

    for(int i=0; i< m_ListEntrys.Count;i++)
    {
      m_ListEntrys[i].SetVisible(bVisible, bVisible);
    }

    m_UpButton.GetTransform().Translate(pos);
    m_DownButton.GetTransform().Translate(pos);
    m_Sliderbar.GetTransform().Translate(pos);
    m_DropDownBG_Mask.Translate(pos);

    m_Root.renderer.enabled = bVisible;
  }

  void SetEntrysVisible()
  {
    for(int iIndex = 0; iIndex < m_ListEntrys.Count; iIndex++)
    {
      // Only entries strictly between the two anchors, the eight rows, are shown.
      if(m_ListEntrys[iIndex].GetTransform().position.y > m_TopTextAnchor.position.y)
      {
        m_ListEntrys[iIndex].SetVisible(false,false);
      }
      else if(m_ListEntrys[iIndex].GetTransform().position.y > m_BottomTextAnchor.position.y)
      {
        m_ListEntrys[iIndex].SetVisible(true,true);
      }
      else
        m_ListEntrys[iIndex].SetVisible(false,false);

    }
  }

  public void SetSelectedItem(int index)
  {
    // Puts the chosen entry in the top row; positions change at the next SnapToGrid.
    m_TopEntryIndex = 1 - index;

    m_iSelectedItemIndex = index;
    m_SelectedText.text = m_ListEntrys[index].GetButtonText();
  }

  void CalculateNearestElement()
  {
    float val_f;

    // Measures the slider's offset from the top anchor in slider steps, plus one. For example, a
    // slider 1.7 steps below the top gives -0.7; that truncates to 0, not 1, so it becomes -1.2
    // and then -1, the nearer row.
    val_f = ((m_Sliderbar.GetTransform().position.y - m_TopSliderAnchor.position.y)/m_fSliderBarStepSize) + 1.0f;

    if((int)(val_f) != 1)
      val_f -= 0.5f;

    m_TopEntryIndex = (int)val_f;
  }

  void SnapToGrid()
  {  
    // The slider sits (1 - index) steps below the top anchor. With 12 entries and index -3, that
    // is four quarter-distance steps, which is the bottom anchor.
    m_Sliderbar.GetTransform().position = m_TopSliderAnchor.position + new Vector3(0, (m_TopEntryIndex-1)* m_fSliderBarStepSize  ,0);


    for(int i = 0; i < m_ListEntrys.Count; i++)
    {
      // The first and last rows are placed directly from the anchors; every other entry is placed
      // (index+i) rows below the top anchor.
      if(m_TopEntryIndex == 1 && i == 0)
        m_ListEntrys[i].GetTransform().position = m_TopTextAnchor.position - new Vector3(0,m_fTextStepSize,0);
      else if(m_TopEntryIndex == -m_ListEntrys.Count+1+8 && i == m_ListEntrys.Count-1)
        m_ListEntrys[i].GetTransform().position = m_BottomTextAnchor.position + new Vector3(0,m_fTextStepSize,0);
      else
        m_ListEntrys[i].GetTransform().position = m_TopTextAnchor.position - new Vector3(0,((m_TopEntryIndex+i)*m_fTextStepSize),0);
    }
  }

}
