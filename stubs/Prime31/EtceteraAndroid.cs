// Stands in for Prime31's EtceteraAndroid (native Android dialogs, web view, gallery, mail): a device this machine lacks.
// The dialogs are records the host reads; nothing is shown.
using System.IO;
using UnityEngine;

namespace Prime31
{
    public class EtceteraAndroid
    {
        // Host hook: whether the native progress dialog shows, and its texts.
        public static bool progressDialogShowing { get; private set; }
        public static string progressDialogTitle { get; private set; }
        public static string progressDialogMessage { get; private set; }

        // Host hook: the last alert shown (buttons: positive, then negative when there is one).
        public static string lastAlertTitle { get; private set; }
        public static string lastAlertMessage { get; private set; }
        public static string[] lastAlertButtons { get; private set; }

        // Host hook: the last address opened in the native web view.
        public static string lastWebViewUrl { get; private set; }

        // Host hook: the last mail handed to the composer.
        public static string lastEmailTo { get; private set; }
        public static string lastEmailSubject { get; private set; }
        public static string lastEmailBody { get; private set; }
        public static bool lastEmailIsHTML { get; private set; }
        public static string lastEmailAttachment { get; private set; }

        // Host hook: the folder saveImageToGallery copies into (under Application.persistentDataPath).
        public static string galleryPath
        {
            get { return Path.Combine(Application.persistentDataPath, "Gallery"); }
        }

        // Host hook: forget every dialog, web view and mail (a fresh device).
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void HookReset()
        {
            UnityEngine.Engine.Resetting += HostReset;
        }

        public static void HostReset()
        {
            progressDialogShowing = false;
            progressDialogTitle = progressDialogMessage = null;
            lastAlertTitle = lastAlertMessage = null;
            lastAlertButtons = null;
            lastWebViewUrl = null;
            lastEmailTo = lastEmailSubject = lastEmailBody = lastEmailAttachment = null;
            lastEmailIsHTML = false;
        }

        public static void showProgressDialog(string title, string message)
        {
            progressDialogShowing = true;
            progressDialogTitle = title;
            progressDialogMessage = message;
        }

        public static void hideProgressDialog()
        {
            progressDialogShowing = false;
        }

        public static void showAlert(string title, string message, string positiveButton)
        {
            showAlert(title, message, positiveButton, null);
        }

        public static void showAlert(string title, string message, string positiveButton, string negativeButton)
        {
            lastAlertTitle = title;
            lastAlertMessage = message;
            lastAlertButtons = negativeButton == null ? new[] { positiveButton } : new[] { positiveButton, negativeButton };
        }

        public static void showWebView(string url)
        {
            lastWebViewUrl = url;
        }

        public static bool saveImageToGallery(string pathToPhoto, string title)
        {
            if (!File.Exists(pathToPhoto))
                return false;
            try
            {
                Directory.CreateDirectory(galleryPath);
                File.Copy(pathToPhoto, Path.Combine(galleryPath, title), true);
                return true;
            }
            catch (System.Exception e) when (e is IOException || e is System.UnauthorizedAccessException)
            {
                return false;
            }
        }

        public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath)
        {
            lastEmailTo = toAddress;
            lastEmailSubject = subject;
            lastEmailBody = text;
            lastEmailIsHTML = isHTML;
            lastEmailAttachment = attachmentFilePath;
        }
    }
}
