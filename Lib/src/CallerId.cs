/*
 * Connects a native library to managed code. Baslat hands two managed callbacks to the library's
 * SetEvents export, choosing the 32-bit or 64-bit DLL by process size. The library then calls them
 * with BSTR strings: the call callback passes only PhoneNumber on to the public OnCall action, and
 * the signal callback does nothing. Nothing reaches OnCall until Baslat has registered the
 * callbacks, and nothing is forwarded while OnCall is null.
 */
using System;
using System.Runtime.InteropServices;

namespace Lib
{
    public class CallerId
    {
        // =============================================
        //   CALLBACK TANIMLARI
        // =============================================
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void _CallerID(
            [MarshalAs(UnmanagedType.BStr)] string DeviceSerial,
            [MarshalAs(UnmanagedType.BStr)] string Line,
            [MarshalAs(UnmanagedType.BStr)] string PhoneNumber,
            [MarshalAs(UnmanagedType.BStr)] string DateTime,
            [MarshalAs(UnmanagedType.BStr)] string Other
        );

        /// <summary>
        /// Parameter order, StdCall and BSTR marshalling must match the arguments the native side
        /// passes; any mismatch corrupts the arguments or the stack.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void _Signal(
            [MarshalAs(UnmanagedType.BStr)] string DeviceModel,
            [MarshalAs(UnmanagedType.BStr)] string DeviceSerial,
            int Signal1,
            int Signal2,
            int Signal3,
            int Signal4
        );

        /// <summary>
        /// These are static fields rather than locals, so they outlive Baslat and the function
        /// pointers given to native code stay valid while the class is loaded.
        /// </summary>
        private static _CallerID callerDelegate;
        private static _Signal signalDelegate;

       
        // =============================================
        //   USER EVENT → DIŞARI AKTARILAN METOTLAR
        // =============================================
        public static Action<string> OnCall;   // C# tarafında buna bağlanacaksın

        // =============================================
        //   DLL IMPORT (x86/x64 OTOMATİK)
        // =============================================
        [DllImport("cidshow_x86/cid.dll", EntryPoint = "SetEvents", CallingConvention = CallingConvention.StdCall)]
        private static extern void SetEvents_x86(_CallerID c, _Signal s);

        /// <summary>
        /// Both imports name the same SetEvents entry point in different folders. P/Invoke loads a
        /// DLL only on its first call, so only the one SetEvents picks is ever loaded.
        /// </summary>
        [DllImport("cidshow_x64/cid.dll", EntryPoint = "SetEvents", CallingConvention = CallingConvention.StdCall)]
        private static extern void SetEvents_x64(_CallerID c, _Signal s);

        private static void SetEvents(_CallerID c, _Signal s)
        {
            // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so the chosen DLL
            // follows the process bitness, not the OS.
            if (IntPtr.Size == 8)
                SetEvents_x64(c, s);
            else
                SetEvents_x86(c, s);
        }

        // =============================================
        //   BAŞLATICI
        // =============================================
        public static void Baslat()
        {
            // A missing DLL, a DLL of the wrong bitness or an absent entry point throws on the
            // first SetEvents call. The catch means Baslat never throws, so the caller cannot tell
            // whether registration failed.
            try
            {
                // Delegate referanslarını sakla → GC temizlemesin
                callerDelegate = CallerID;
                signalDelegate = Signal;

                SetEvents(callerDelegate, signalDelegate);
            }
            catch (Exception ex)
            {
                Log.YazTxt("Caller Id Başlat : " + ex.Message);
            }
        }

        // =============================================
        //   DLL'DEN GELEN CALLER EVENT
        // =============================================
        private static void CallerID(
            string DeviceSerial,
            string Line,
            string PhoneNumber,
            string DateTime,
            string Other)
        {
            // Dış dünyaya ilet
            OnCall?.Invoke(PhoneNumber);
        }

        // =============================================
        //   SİNYAL EVENT (ŞU AN BOŞ)
        // =============================================
        private static void Signal(
            string model,
            string serial,
            int s1,
            int s2,
            int s3,
            int s4)
        {
            // şu an kullanılmıyor
        }
    }
}
