/*
 * Maps the touch points of input events through a TransformModel, forward or inverse. The two
 * public overloads pass a cached static delegate to the protected Transform. That method rebuilds
 * TouchEvent, MoveEvent and UpEvent with each of their touches transformed, and returns any event
 * that is not an AbstractTouchEvent unchanged.
 */
using System;
using Evtero.Events;
using Evtero.Input;
using Evtero.Models;

namespace Evtero.Utils {
  public class TouchEventTransformer {
    public static TouchEventTransformer DefaultTouchTransformer = new TouchEventTransformer();
    /// <summary>
    /// These bind to the static Touch overloads below by signature, so each call reuses the same
    /// delegate instances.
    /// </summary>
    public static readonly Func<Evtero.Input.Touch, TransformModel, Evtero.Input.Touch> InvertTransformDelegate = InvertTransform;
    public static readonly Func<Evtero.Input.Touch, TransformModel, Evtero.Input.Touch> TransformDelegate = Transform;

    public Evtero.Events.Event InvertTransform(Evtero.Events.Event e, TransformModel model) {
      return this.Transform(e, model, InvertTransformDelegate);
    }

    public Evtero.Events.Event Transform(Evtero.Events.Event e, TransformModel model) {
      return this.Transform(e, model, TransformDelegate);
    }

    protected virtual Evtero.Events.Event Transform(Evtero.Events.Event e, TransformModel model,
                                                      Func<Evtero.Input.Touch, TransformModel, Evtero.Input.Touch> transformFunction) {
      var te = e as AbstractTouchEvent;
      // The main touch is transformed first. An AbstractTouchEvent of any other subtype leaves te
      // as the original event, so that event comes back unchanged.
      if (e is AbstractTouchEvent) {
        var tch = transformFunction(te.Touch, model);
        var tempTe1 = e as TouchEvent;
        if (tempTe1 != null) {
          te = new TouchEvent(tch);
        }
        else {
          var tempTe2 = e as MoveEvent;
          if (tempTe2 != null) {
            var mtch = transformFunction(tempTe2.MoveTouch, model);
            te = new MoveEvent(tch, mtch);
          }
          else {
            var tempTe3 = e as UpEvent;
            if (tempTe3 != null) {
              var utch = transformFunction(tempTe3.UpTouch, model);
              te = new UpEvent(tch, utch);
            }
          }
        }
        e = te;
      }

      return e;
    }

    public static Evtero.Input.Touch InvertTransform(Evtero.Input.Touch touch, TransformModel model) {
      var t = TransformModelExt.InvertTransformVector(model, new Vector2D(touch.Location));
      // The cast truncates transformed coordinates to integers, and the touch keeps its original
      // time.
      return new Evtero.Input.Touch(new Point((int)t.X, (int)t.Y), touch.Time);
    }

    public static Evtero.Input.Touch Transform(Evtero.Input.Touch touch, TransformModel model) {
      var t = TransformModelExt.TransformVector(model, new Vector2D(touch.Location));
      return new Evtero.Input.Touch(new Point((int)t.X, (int)t.Y), touch.Time);
    }
  }
}
