/*
 * Wraps a native diagrammer hook object that is bound to a child window handle. The constructor
 * allocates and constructs the object in native memory. Dispose destroys and frees it once, then
 * leaves the pointer null.
 */
using System;
using System.Windows.Interop;
using System.Windows;

namespace Diagrammer
{
    public class DiagrammerHook : IDisposable
    {

        unsafe public DiagrammerHook(IntPtr hWndChild)
        {
            // The raw memory is allocated first and the object is constructed into it below, so
            // the finally block frees it if anything throws before construction completes.
            CDiagrammerHook* pMemory = (CDiagrammerHook*)NativeHook.@new(1u);
            CDiagrammerHook* pNativeDiagrammerHook = null;
            bool constructed = false;
            try
            {
                // If allocation returned null, construction is skipped and the stored pointer
                // stays null, which Dispose treats as nothing to release.
                if (pMemory != null)
                {
                    pNativeDiagrammerHook = NativeHook.ConstructDiagrammerHook(pMemory, (HWND__*)hWndChild.ToPointer());
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeHook.delete(pMemory);
                }
            }
            this.m_pNativeDiagrammerHook = pNativeDiagrammerHook;
        }

        private unsafe void ReleaseNativeHook()
        {
            CDiagrammerHook* pNativeDiagrammerHook = this.m_pNativeDiagrammerHook;
            if (pNativeDiagrammerHook != null)
            {
                NativeHook.DestructDiagrammerHook(pNativeDiagrammerHook);
                NativeHook.delete(pNativeDiagrammerHook);
            }
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                CDiagrammerHook* pNativeDiagrammerHook = this.m_pNativeDiagrammerHook;
                if (pNativeDiagrammerHook != null)
                {
                    NativeHook.DestructDiagrammerHook(pNativeDiagrammerHook);
                    NativeHook.delete(pNativeDiagrammerHook);
                    // Clearing the pointer makes a second Dispose call do nothing instead of
                    // destroying and freeing the same memory twice.
                    this.m_pNativeDiagrammerHook = null;
                }
            }
        }

        unsafe CDiagrammerHook* m_pNativeDiagrammerHook;

        #region IDisposable Members


        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        #endregion

    }


    
}
