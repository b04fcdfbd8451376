// Заглушка немедленного GUI движка Unity (GUI, GUIStyle, Event, KeyCode).
// Экран здесь — стандартный вывод: при Repaint каждая надпись и кнопка пишется строкой "  [X,Y] ТЕКСТ".
using System;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown,
        MouseUp,
        MouseDrag,
        KeyDown,
        Repaint,
        Layout,
        Used
    }

    public enum KeyCode
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Insert
    }

    public enum TextAnchor
    {
        UpperLeft,
        MiddleLeft,
        MiddleCenter
    }

    public class Event
    {
        public static Event current;

        public EventType type;
        public int button;
        public Vector2 mousePosition;
        public Vector2 delta;
        public KeyCode keyCode;

        public void Use()
        {
            type = EventType.Used;
        }
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public static readonly GUIStyle none = new GUIStyle();

        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset border;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            alignment = other.alignment;
            normal = other.normal;
            border = other.border;
        }
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin = new GUISkin();

        // Начало рисуемого окна на экране
        private static Vector2 origin;

        // Сдвиг окна, перетащенного за область DragWindow
        private static Vector2 dragged;

        public static void Box(Rect position, string text, GUIStyle style)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Draw(position, text);
        }

        // Истина, и событие использовано, при нажатии левой кнопкой мыши внутри кнопки
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Draw(position, text);
            Event e = Event.current;
            if (e.type != EventType.MouseDown || e.button != 0 || !position.Contains(e.mousePosition))
            {
                return false;
            }
            e.Use();
            return true;
        }

        // Рисует окно сразу; мышь внутри — относительно окна; возвращает окно, сдвинутое перетаскиванием
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Event e = Event.current;
            Vector2 mouse = e.mousePosition;
            origin = new Vector2(clientRect.x, clientRect.y);
            dragged = Vector2.zero;
            e.mousePosition = mouse - origin;
            func(id);
            e.mousePosition = mouse;
            origin = Vector2.zero;
            return new Rect(clientRect.x + dragged.x, clientRect.y + dragged.y, clientRect.width, clientRect.height);
        }

        public static void DragWindow(Rect position)
        {
            Event e = Event.current;
            if (e.type == EventType.MouseDrag && position.Contains(e.mousePosition))
            {
                dragged = e.delta;
                e.Use();
            }
        }

        private static void Draw(Rect position, string text)
        {
            if (Event.current.type == EventType.Repaint && !string.IsNullOrEmpty(text))
            {
                Console.WriteLine(FormattableString.Invariant($"  [{origin.x + position.x},{origin.y + position.y}] {text}"));
            }
        }
    }
}
