/*
 * Ties native string buffers to managed objects so they are released later. marshal_context holds
 * a list of objects and, on Dispose, disposes each one that implements IDisposable.
 * UnicodeStringContextNode copies a managed string into an HGlobal UTF-16 buffer, writes the
 * buffer's address into the caller's pointer and frees the buffer on Dispose or finalization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace msclr.interop
{
  /// <summary>
  /// Summary for context_node_base
  /// </summary>
  internal class context_node_base {
    public context_node_base(){}

    public static bool _Needs_Context = true;
  }

  /// <summary>
  /// Summary for marshal_context
  /// </summary>
  internal class marshal_context : IDisposable
  {
      /// <summary>
      /// Items are disposed in list order when the context is disposed; items that are not
      /// IDisposable stay in the list but are skipped.
      /// </summary>
      internal readonly LinkedList<object> _clean_up_list;

      public marshal_context() {
          _clean_up_list = new LinkedList<object>();
      }

      ///
      /// 클린업 작업
      ///
      private void Cleanup()
      {
          System.Collections.IEnumerator iter = _clean_up_list.GetEnumerator();
          while(iter.MoveNext())
          {
            IDisposable pm = iter.Current as IDisposable;
            if(null != pm)
              pm.Dispose();
          }
      }

      protected virtual void Dispose(bool disposing)
      {
          // Only an explicit Dispose runs Cleanup; this class has no finalizer, so otherwise the
          // listed items depend on their own finalizers.
          if (disposing)
              Cleanup();
      }

      public void Dispose()
      {
          Dispose(true);
          GC.SuppressFinalize(this);
      }

      public class Marshaler {
          public Marshaler() {
          }
      }
  }

  /// <summary>
  /// Summary for AnsiStringContextNode
  /// </summary>
  internal unsafe class AnsiStringContextNode : context_node_base, IDisposable
  {
      /// <summary>
      /// HGlobal block released by Cleanup through FreeHGlobal.
      /// </summary>
      private sbyte* _ptr;

      ///
      /// 클린업 작업
      ///
      private void Cleanup()
      {
          Marshal.FreeHGlobal((IntPtr)_ptr);
      }

      ~AnsiStringContextNode()
      {
          Dispose(false);
      }

      protected virtual void Dispose(bool disposing)
      {
          Cleanup();
      }

      public void Dispose()
      {
          Dispose(true);
          GC.SuppressFinalize(this);
      }
  }

  /// <summary>
  /// Summary for UnicodeStringContextNode
  /// </summary>
  internal unsafe class UnicodeStringContextNode : context_node_base, IDisposable
  {
      private IntPtr _ip;

      /// <summary>
      /// Copies the string into a newly allocated null-terminated UTF-16 HGlobal buffer and writes
      /// its address into *_to_object; this node owns the buffer, so the caller's pointer is valid
      /// only until the node is disposed or finalized.
      /// </summary>
      public UnicodeStringContextNode(char** _to_object, string _from_object)
      {
          IntPtr ip = Marshal.StringToHGlobalUni(_from_object);
          _ip = ip;
          *_to_object = (char*)_ip.ToPointer();
      }

      ///
      /// 클린업 작업
      ///
      private void Cleanup()
      {
          // The zero check skips the free when no buffer was obtained.
          if (_ip != IntPtr.Zero)
              Marshal.FreeHGlobal(_ip);
      }

      ~UnicodeStringContextNode()
      {
          Dispose(false);
      }

      protected virtual void Dispose(bool disposing)
      {
          Cleanup();
      }

      public void Dispose()
      {
          Dispose(true);
          GC.SuppressFinalize(this);
      }
  }
}
