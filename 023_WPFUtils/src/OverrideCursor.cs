/*
 * Sets a temporary mouse override cursor for the life of a using block; all instances share one
 * static stack of requested cursors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace WPFUtils
{
    /// <summary>
    /// Temp Mouse cursor setting class
    /// </summary>
    public class OverrideCursor : IDisposable
    {
        /// <summary>
        /// changes Mouse cursor
        /// </summary>
        /// <param name="changeToCursor">changed cursor to</param>
        public OverrideCursor(Cursor changeToCursor)
        {
            s_Stack.Push(changeToCursor);
            if (Mouse.OverrideCursor != changeToCursor)
            {
                Mouse.OverrideCursor = changeToCursor;
            }
        }

        /// <summary>
        /// restores Mouse cursor
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Pops the top entry whichever instance is disposed, so instances must be disposed
                // in reverse order. Errors such as popping an empty stack are swallowed.
                s_Stack.Pop();

                Cursor cursor = (s_Stack.Count > 0) ? s_Stack.Peek() : null;
                
                // When the remaining top differs from the current override, the override is
                // cleared to null rather than set to that top.
                if (cursor != Mouse.OverrideCursor)
                {
                    Mouse.OverrideCursor = null;
                }
            }
            catch (Exception Ex)
            {
                string err = Ex.Message;
            }
        }

        private static Stack<Cursor> s_Stack = new Stack<Cursor>();
    }
}
