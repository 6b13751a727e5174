/*
 * Provides ExecuteEvents.EventFunction delegates for right and middle pointer click, down and up.
 * This lets these handler interfaces be sent through ExecuteEvents.Execute like the built-in
 * pointer events. Each event has a private Execute overload that converts the data to
 * PointerEventData and calls the matching handler method, plus a property that exposes that
 * overload.
 */
using UnityEngine.EventSystems;

public static class ExtraMouseEvents
{
    private static void Execute(IRightPointerClickHandler handler, BaseEventData data)
    {
        // ValidateEventData throws if the data is not a PointerEventData, so these functions work
        // only with pointer event data.
        handler.OnRightPointerClick(ExecuteEvents.ValidateEventData<PointerEventData>(data));
    }

    public static ExecuteEvents.EventFunction<IRightPointerClickHandler> rightClickHandler
    {
        get
        {
            // The overload is chosen from the delegate's handler type, and each get creates a new
            // delegate.
            return Execute;
        }
    }

    private static void Execute(IRightPointerDownHandler handler, BaseEventData data)
    {
        handler.OnRightPointerDown(ExecuteEvents.ValidateEventData<PointerEventData>(data));
    }

    public static ExecuteEvents.EventFunction<IRightPointerDownHandler> rightDownHandler
    {
        get
        {
            return Execute;
        }
    }

    private static void Execute(IRightPointerUpHandler handler, BaseEventData data)
    {
        handler.OnRightPointerUp(ExecuteEvents.ValidateEventData<PointerEventData>(data));
    }

    public static ExecuteEvents.EventFunction<IRightPointerUpHandler> rightUpHandler
    {
        get
        {
            return Execute;
        }
    }

    private static void Execute(IMiddlePointerClickHandler handler, BaseEventData data)
    {
        handler.OnMiddlePointerClick(ExecuteEvents.ValidateEventData<PointerEventData>(data));
    }

    public static ExecuteEvents.EventFunction<IMiddlePointerClickHandler> middleClickHandler
    {
        get
        {
            return Execute;
        }
    }

    private static void Execute(IMiddlePointerDownHandler handler, BaseEventData data)
    {
        handler.OnMiddlePointerDown(ExecuteEvents.ValidateEventData<PointerEventData>(data));
    }

    public static ExecuteEvents.EventFunction<IMiddlePointerDownHandler> middleDownHandler
    {
        get
        {
            return Execute;
        }
    }

    private static void Execute(IMiddlePointerUpHandler handler, BaseEventData data)
    {
        handler.OnMiddlePointerUp(ExecuteEvents.ValidateEventData<PointerEventData>(data));
    }

    public static ExecuteEvents.EventFunction<IMiddlePointerUpHandler> middleUpHandler
    {
        get
        {
            return Execute;
        }
    }
}
