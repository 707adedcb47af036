// Stand-in for the iOS in-app purchase plug-in's loading: on iOS, DllImport("__Internal") finds
// the plug-in linked into the app; here Install maps "__Internal" in the game's assembly
// (Assembly-CSharp) to the native library built from native/IOSPurchase.c, and gives that library
// the function through which it sends messages to GameObjects, delivered on a later frame.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.StandIn;

public static unsafe class IOSPurchasePlugin
{
    const string GameAssembly = "Assembly-CSharp";
    const string LibraryFile = "libIOSPurchase.so";

    static IntPtr library;

    /// <summary>Maps the game's "__Internal" imports to the plug-in library; calling it again does nothing.</summary>
    public static void Install()
    {
        if (library != IntPtr.Zero) return;
        Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == GameAssembly)
            ?? Assembly.Load(GameAssembly);

        string dir = Path.GetDirectoryName(typeof(IOSPurchasePlugin).Assembly.Location);
        library = NativeLibrary.Load(Path.Combine(dir, LibraryFile));
        var setSendMessage = (delegate* unmanaged<delegate* unmanaged<byte*, byte*, byte*, void>, void>)
            NativeLibrary.GetExport(library, "IOSPurchase_SetSendMessage");
        setSendMessage(&SendMessage);

        NativeLibrary.SetDllImportResolver(game, (name, assembly, searchPath) =>
            name == "__Internal" ? library : IntPtr.Zero);
    }

    /// <summary>The native side's UnitySendMessage; a null object name is a log line.</summary>
    [UnmanagedCallersOnly]
    static void SendMessage(byte* objectName, byte* method, byte* message)
    {
        try
        {
            string text = Marshal.PtrToStringUTF8((IntPtr)message) ?? "";
            if (objectName == null)
            {
                Debug.Log("[IOSPurchase] " + text);
                return;
            }
            string target = Marshal.PtrToStringUTF8((IntPtr)objectName);
            string name = Marshal.PtrToStringUTF8((IntPtr)method);
            Debug.Log("[IOSPurchase] " + target + "." + name + "(" + text + ")");
            Engine.SendMessageLater(target, name, text);
        }
        catch (Exception e)
        {
            // An exception must not cross back into native code.
            Debug.LogException(e);
        }
    }
}
