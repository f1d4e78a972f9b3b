/*
 * Holds the license state as static properties shared by the whole process. RegistrationRead
 * writes them while reading and checking the license. The flag properties with backing fields
 * raise StaticPropertyChanged on every set, so bindings refresh when options change. The remaining
 * auto-properties, such as Expired, Expdate and ErrorLevel, raise nothing.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace SymeTia

{
    public class Registration
    {
        /// <summary>
        /// Backing fields for the properties that raise StaticPropertyChanged.
        /// </summary>
        static bool _freeregistered;
        static bool _registered;

        static bool _twolog;
        static bool _v4;
        static bool _uc;
        static bool _pr;
        static bool _abs;
        static bool _uds;
        static bool _mb;
        static bool _demo;
        // --- Forwarders to static OnPropertyChanged wrapper
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        // Wrapper around static PropertyChanged event invocation.
        private static void OnStaticPropertyChanged(string propertyName = "")
        {
            // Static events have no instance, so the sender is null.
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Set by ReadRegistration to the license key, or to null when the product or setup check
        /// set an ErrorLevel bit.
        /// </summary>
        public static string Key { get; set; }

        public static string Serial { get; set; }
        /// <summary>
        /// CheckDate decodes the first 32 characters with KeyToValue, so a shorter value makes
        /// Substring throw there.
        /// </summary>
        public static string Pid { get; set; }
        public static string AssemblyId { get; set; }
        public static string Setup { get; set; }

        public static int IntKey { get; set; }
        /// <summary>
        /// Set by GetIntSerial to the machine number it computes.
        /// </summary>
        public static int IntPid { get; set; }
        public static bool FreeRegistered { 
            get { return _freeregistered; } 
            set
            {
                _freeregistered = value;
                // No name is passed, so listeners receive an empty property name, which WPF
                // binding treats as every property having changed.
                OnStaticPropertyChanged();
            } }

        public static bool Registered {
            get { return _registered; }
            set
            {
                _registered = value;
                OnStaticPropertyChanged();
            }
        }
        public static bool Twolog {
            get { return _twolog; }
            set
            {
                _twolog = value;
                OnStaticPropertyChanged();
            }
        }
        public static bool V4
        {
            get { return _v4; }
            set
            {
                _v4 = value;
                OnStaticPropertyChanged();
            }
        }
        public static bool UC
        {
            get { return _uc; }
            set
            {
                _uc = value;
                OnStaticPropertyChanged();
            }
        }
        public static bool PR
        {
            get { return _pr; }
            set
            {
                _pr = value;
                OnStaticPropertyChanged();
            }
        }
        public static bool ABS
        {
            get { return _abs; }
            set
            {
                _abs = value;
                OnStaticPropertyChanged();
            }
        }
        public static bool UDS
        {
            get { return _uds; }
            set
            {
                _uds = value;
                OnStaticPropertyChanged();
            }
        }
        public static bool MB
        {
            get { return _mb; }
            set
            {
                _mb = value;
                OnStaticPropertyChanged();
            }
        }
        public static bool Expired { get; set; }
        public static DateTime Expdate { get; set; }
        public static string DemoText { get; set; }
        public static string DiclaimerDate { get; set; }
        public static bool FullOption { get; set; }
        public static bool Demo { 
            get { return _demo; } 
            set
            {
                _demo = value;
                OnStaticPropertyChanged();
            } }
        /// <summary>
        /// Bit set built by RegistrationRead. It is 1 for a machine mismatch, plus 2 when the
        /// stored serial also differs, plus 4 from the product id check and 8 from the setup check.
        /// Zero means the checks passed.
        /// </summary>
        public static int ErrorLevel { get; set; }

    }
}
