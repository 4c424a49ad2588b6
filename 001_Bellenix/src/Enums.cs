using System;

// 화면 소스 종류 (SceenData.screentype 에 int 로 저장)
public enum ScreenType
{
    VestaStudio,
    Movie,
    Youtube,
    Player,
    Web,
    Desktop,
    Window,
    Spout,
    NDI,
}

public enum eArrangeType
{
    Movie,
    Window,
}

[AttributeUsage(AttributeTargets.Field)]
public class InputBindingAttribute : Attribute
{
}
