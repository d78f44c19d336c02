/*
 * Provides the in-place editor that sits over a Canvas to edit one SITextBox at a time. Assigning
 * CurrentTextBox copies the source box's text, zoom-scaled position, size and font, and its colors
 * and alignment into this control. Assigning null writes the result back or rolls it back, then
 * hides the editor. Each text change is checked against the source box's Type or its validation
 * handler: valid text is pushed to the source box at once and remembered as the last valid text,
 * while invalid text turns red. Key events go to the source box first, and raw window messages
 * track Ctrl and Shift to switch alignment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Win32;
using VWin32 = Prism.Runtime.Base.Win32.VWin32;

namespace LanveRel.Visualization.Canvas.GraphicElements {
  public class CanvasTextBox: TextBox {
    /// <summary>
    /// Owning canvas, used for coordinate conversion, the zoom factor and HideTextBox.
    /// </summary>
    private Canvas oOwner;
    private SITextBox oCurrBox;
    /// <summary>
    /// Set and cleared in WndProc from raw key-down and key-up messages.
    /// </summary>
    private bool shiftDown, ctrlDown;
    /// <summary>
    /// True while the current text fails validation; it drives the red color and the rollback on
    /// detach.
    /// </summary>
    private bool _invalidText;
    private string _lastValidText;

    /// <summary>
    /// The editor starts hidden; assigning tBox through CurrentTextBox does all layout, and a null
    /// tBox takes the detach path.
    /// </summary>
    internal CanvasTextBox(Canvas owner,SITextBox tBox) {
      Visible=false;
      AcceptsTab=true;
      ShortcutsEnabled=true;
      CharacterCasing=CharacterCasing.Normal;
      BorderStyle=BorderStyle.None;

      oOwner=owner;
      CurrentTextBox=tBox;

      SetStyle(ControlStyles.AllPaintingInWmPaint,true);
      SetStyle(ControlStyles.SupportsTransparentBackColor,true);
    }

    protected override void Dispose(bool disposing) {
      if(disposing) {
        // Hides through the owner only when this instance is the owner's current inner editor.
        if(oOwner.InnerTextBox==this) oOwner.HideTextBox();
        oOwner=null;
        oCurrBox=null;
      }

      base.Dispose(disposing);
    }

    public bool InvalidText {
      get {
        return _invalidText;
      }
    }

    public string LastValidText {
      get {
        return _lastValidText;
      }
    }


    public SITextBox CurrentTextBox {
      get {
        return oCurrBox;
      }
      set {
        // if we have been disabled, 
        if(value==null) {
          if(oCurrBox!=null) {
            // On detach, invalid text rolls the source box back, while valid text is copied over
            // as the final value.
            if(_invalidText) {
              oCurrBox.RollBack();
            } else {
              oCurrBox.Text=Text;
            }
          }
          Visible=false;
          Text=string.Empty;
          oCurrBox=value;
          return;
        }

        // Clearing oCurrBox first makes the OnTextChanged raised by the Text assignment return
        // early, so loading text neither validates nor writes back.
        oCurrBox=null;
        _lastValidText=Text=value.Text;
        oCurrBox=value;

        SuspendLayout();
        Point l=oCurrBox.CanvasWorldLocation;
        // Example: a left-aligned box at (10,20) with VerticalPadding 3 gives (13,24) in canvas
        // units; right-aligned gives X 11.
        l.X+=1+(oCurrBox.TextAlign==HorizontalAlignment.Right?0:2);
        l.Y+=1+value.VerticalPadding;
        AutoSize=oCurrBox.AutoSize;
        Multiline=oCurrBox.MultiLine;
        AcceptsReturn=oCurrBox.AcceptReturn;
        Location=oOwner.ConvertCanvasToAbsolute(l);
        // Example: a 100x30 box with padding 3 becomes 96x22 before conversion to absolute units.
        Size=oOwner.ConvertCanvasToAbsolute(oCurrBox.Size-new Size(4,2+(value.VerticalPadding)*2));

        // The font size follows zoom, so 10pt at ZoomFactor 1.5 becomes 15pt.
        Font=new Font(oCurrBox.Font.FontFamily,oCurrBox.Font.Size*oOwner.ZoomFactor,oCurrBox.Font.Style);
        TextAlign=oCurrBox.TextAlign;
        WordWrap=oCurrBox.WordWrap;
        // Any focused back color with alpha below 255 is replaced by opaque white.
        BackColor=((oCurrBox.FocusedBackColor.A<255)?(Color.White):(oCurrBox.FocusedBackColor));

        // Calculate forecolor. If BackColor is transparent, try to calc BackColor from the color without alfa channel.
        // If both forecolor and backcolor are bright set forecolor to darkdark version of original forecolor. If both forecolors are
        // dark same operation will be done with lightlight
        UpdateForeColorFromSourceBox();

        RightToLeft=oCurrBox.RightToLeft;

        ResumeLayout(false);
      }
    }

    /// <summary>
    /// Used after BackColor is set and whenever text turns valid again, replacing the red.
    /// </summary>
    private void UpdateForeColorFromSourceBox() {
      if(oCurrBox==null) {
        return;
      }

      if(CColors.IsLight(oCurrBox.ForeColor) && CColors.IsLight(BackColor)) {
        ForeColor=ControlPaint.DarkDark(oCurrBox.ForeColor);
      } else if(CColors.IsDark(oCurrBox.ForeColor) && CColors.IsDark(BackColor)) {
        ForeColor=ControlPaint.LightLight(oCurrBox.ForeColor);
      } else {
        ForeColor=oCurrBox.ForeColor;
      }
    }


    protected override void OnTextChanged(System.EventArgs e) {
      if(oCurrBox==null) return;
      bool isInvalid=false;
      // Types not listed accept any text; Natural also rejects negatives, so "-3" is invalid.
      switch(oCurrBox.Type) {
        case TextBoxType.Double:
        double t1;
        isInvalid=!double.TryParse(Text,out t1);
        break;
        case TextBoxType.Integer:
        int t2;
        isInvalid=!int.TryParse(Text,out t2);
        break;
        case TextBoxType.Natural:
        int t3=-1;
        isInvalid=(!int.TryParse(Text,out t3) || t3<0);
        break;
      }



      // invoke the Handler if there is one
      if(CurrentTextBox.TextValidationHandler!=null) {
        // handler returns true if valid
        isInvalid=(!CurrentTextBox.TextValidationHandler.Invoke(Text));
      }

      // When a validation handler is set, its result replaces the type check. The color changes
      // only on a transition, so repeated invalid edits leave red in place.
      if(isInvalid) {
        if(!_invalidText) {
          ForeColor=Color.Red;
          _invalidText=true;
        }
      } else if(_invalidText) {
        UpdateForeColorFromSourceBox();
        _invalidText=false;
      }
      if(!_invalidText) {
        // Only valid text reaches the source box, so it always holds the last valid value; the
        // source box is still notified after every change.
        oCurrBox.Text=_lastValidText=Text;
      }
      base.OnTextChanged(e);

      oCurrBox.OnTextChanged(EventArgs.Empty);
    }

    protected override void OnKeyUp(KeyEventArgs e) {
      // The source box sees each key first and can set Handled to stop base processing.
      CurrentTextBox.TriggerKeyUp(e);
      if(e.Handled) return;
      base.OnKeyUp(e);
    }

    protected override void OnKeyPress(KeyPressEventArgs e) {
      CurrentTextBox.TriggerKeyPress(e);
      if(e.Handled) return;
      base.OnKeyPress(e);
    }

    protected override void OnKeyDown(KeyEventArgs e) {
      CurrentTextBox.TriggerKeyDown(e);
      // Stops if the forwarded handler marked the key handled or the editor was disposed during
      // it.
      if(e.Handled||IsDisposed) return;
      base.OnKeyDown(e);

      if((e.KeyCode==Keys.A)&&(e.Modifiers==Keys.Control)) {
        SelectAll();
      } else if(e.KeyData==Keys.Return) {
        // A bare Return ends editing through the owner, and Escape asks the source box to cancel.
        oOwner.HideTextBox();
      } else if(e.KeyData==Keys.Escape) {
        oCurrBox.CancelEdit();
      }
    }

    // intercept normal ctrl-shift
    protected override void WndProc(ref Message m) {
      // On a key-up while both flags are set, two sided key states are read (negative means
      // pressed) to choose the alignment, which is mirrored for right-to-left boxes. The flags are
      // updated after this check.
      if((ctrlDown)&&(shiftDown)&&(m.Msg==VWin32.WM_KEYUP)) {
        bool ctrlDownRight=(VWin32.GetKeyState(0xA1)<0);
        bool ctrlDownLeft=(VWin32.GetKeyState(0xA0)<0);
        if((ctrlDownLeft)&&(!ctrlDownRight)) {
          if(oCurrBox.RightToLeft==RightToLeft.Yes) {
            oCurrBox.TextAlign=HorizontalAlignment.Right;
          } else {
            oCurrBox.TextAlign=HorizontalAlignment.Left;
          }
        } else if((ctrlDownRight)&&(!ctrlDownLeft)) {
          if(oCurrBox.RightToLeft==RightToLeft.Yes) {
            oCurrBox.TextAlign=HorizontalAlignment.Left;
          } else {
            oCurrBox.TextAlign=HorizontalAlignment.Right;
          }
        }
      }

      if(m.Msg==VWin32.WM_KEYDOWN) {
        if((int)m.WParam==0x10) {
          shiftDown=true;
        }
        if((int)m.WParam==0x11) {
          ctrlDown=true;
        }
      } else if(m.Msg==VWin32.WM_KEYUP) {
        if((int)m.WParam==0x10) {
          shiftDown=false;
        }
        if((int)m.WParam==0x11) {
          ctrlDown=false;
        }
      }
      // Every message is passed on to the base TextBox.
      base.WndProc(ref m);
    }
  }
}
