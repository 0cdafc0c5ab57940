using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.Input;
using MelraRel.Android.GameFramework.Interface;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.Android.GameFramework.UI
{
    /// <summary>
    /// A positioned container of elements. Its children are drawn in the order they were added, offset by the
    /// layer's Position (a child with ParentMatrixDisabled is not); the last one added is touched first.
    /// </summary>
    public class Layer : Element
    {
        private readonly List<Element> children = new List<Element>();

        public int ZIndex { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public IEnumerable<Element> Children
        {
            get { return children; }
        }

        /// <summary>The screen the layer was added to, or null.</summary>
        internal GameScreen Screen { get; set; }

        public void AddChild(Element child)
        {
            children.Add(child);
            child.Parent = this;
            if (Context != null)
            {
                Attach(child);
            }
        }

        public void RemoveChild(Element child)
        {
            children.Remove(child);
            child.Parent = null;
        }

        /// <summary>The child of that name, or null.</summary>
        public T GetChild<T>(string name) where T : Element
        {
            return children.FirstOrDefault(c => c.Name == name) as T;
        }

        public void Clear()
        {
            foreach (Element child in children)
            {
                child.Parent = null;
            }
            children.Clear();
        }

        /// <summary>Gives the layer and its children the screen's game, and lets the controls load.</summary>
        internal void Attach(GameScreen screen)
        {
            Screen = screen;
            Context = screen.Context;
            if (Context != null)
            {
                foreach (Element child in children.ToArray())
                {
                    Attach(child);
                }
            }
        }

        private void Attach(Element child)
        {
            child.Context = Context;
            if (child is Layer)
            {
                ((Layer)child).Attach(Screen);
            }
            else if (child is Control.Control)
            {
                ((Control.Control)child).EnsureContentLoaded();
            }
        }

        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            UpdateEffects(elapsedTime);
            foreach (Element child in children.ToArray())
            {
                child.Update(elapsedTime, totalTime);
            }
        }

        /// <summary>
        /// Draws the visible children in a batch of its own, in the screen's coordinates (or the device's, when
        /// ParentMatrixDisabled) offset by Position. The batch is begun here, so it may be called inside an open one.
        /// </summary>
        public override void Draw(AESpriteBatch sb, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            Matrix parent = ParentMatrix;
            Matrix own = Matrix.CreateTranslation(Position.X, Position.Y, 0f) * parent;
            Matrix? current = null;
            foreach (Element child in children.ToArray())
            {
                if (!child.Visible)
                {
                    continue;
                }
                Matrix matrix = child.ParentMatrixDisabled ? parent : own;
                if (current != matrix)
                {
                    sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, matrix);
                    current = matrix;
                }
                child.Draw(sb, elapsedTime, totalTime);
                if (child is Layer)
                {
                    current = null;
                }
            }
            sb.End();
        }

        /// <summary>The transform the layer sits in: its screen's, or the device's alone.</summary>
        internal Matrix ParentMatrix
        {
            get
            {
                if (ParentMatrixDisabled || Screen == null)
                {
                    return AEGame.ScreenMatrix;
                }
                return Screen.TransformMatrix;
            }
        }

        /// <summary>
        /// Hands a touch (in the layer's parent coordinates) to the inputable children, the last added first, up to
        /// the first one it hits. Returns true when one was hit; cancel tells that its handler took the touch.
        /// </summary>
        internal bool CheckInput(Vector2 position, InputType type, int touchLocationId, out bool cancel)
        {
            cancel = false;
            Element[] all = children.ToArray();
            for (int i = all.Length - 1; i >= 0; i--)
            {
                IInputable inputable = all[i] as IInputable;
                if (inputable == null)
                {
                    continue;
                }
                Vector2 p = all[i].ParentMatrixDisabled ? position : position - Position;
                if (inputable.CheckInput(p, type, touchLocationId, out cancel))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
