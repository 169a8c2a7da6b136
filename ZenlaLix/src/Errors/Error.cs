/*
 * Shows numbered messages from a caller's ResourceManager as error, information, question or
 * yes/no/cancel boxes through TMessageBox, or as a balloon through BalloonHelp. Every method
 * follows the same path: it builds the key "Error." plus the number and looks it up in the
 * caller's resources. If the key is missing it falls back to the library's own "TextNotFound"
 * text. It then builds a caption from the library's localized "Error", "Information" or "Question"
 * word plus the number, and in the Text variants replaces each "#" with extra text. The methods
 * share no state, and each overload pair differs only in passing a window to TMessageBox.Show
 * first.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using ZenlaLix.Balloon;

namespace ZenlaLix.Errors
{
    /// <summary>
    /// Universelle Fehlerfunktionen
    /// </summary>
    public class Error
    {
        /// <summary>
        /// Fehlermeldung anzeigen
        /// </summary>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        public static void showError (ResourceManager rm, int iError)
        {
            // A new ResourceManager for the library's own "ZenlaLix.ZenlaLix" resources is built
            // on every call. Its assembly is found from a type name string, which Type.GetType
            // resolves in the calling assembly (here this library) or in mscorlib.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            // For iError 42 the caption is the localized "Error" text, a space and "42". If the
            // "Error" resource were absent, GetString would return null, and string concatenation
            // turns that into an empty string, leaving " 42".
            string strCaption = rmLocalZenlaLix.GetString("Error") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString (iError);
            // The text comes from the caller's manager, so two callers can give the same number
            // different texts. GetString returns null for an absent key, which the check below
            // catches, and a null rm throws a NullReferenceException here.
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // When the process name contains "nunit", the text is thrown as a plain Exception
            // instead of opening a modal box, so nothing waits for a click during a test run.
            if (IsUnitTest)
                throw new Exception(strErrorText);

            // Fehlermeldung anzeigen
            TMessageBox.Show(strErrorText,
                                    strCaption,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Fehlermeldung anzeigen
        /// </summary>
        /// <param name="window">form behind message box</param>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        static public void showError(Control window, ResourceManager rm, int iError)
        {
            // The window overload repeats the same lookup and fallback; only the final
            // TMessageBox.Show call differs, taking window as its first argument.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            // The caption and key are built exactly as in the overload without a window, so for
            // iError 42 both read key "Error.42".
            string strCaption = rmLocalZenlaLix.GetString("Error") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // The test check comes before window is used, so in a test run the window argument is
            // never touched.
            if (IsUnitTest)
                throw new Exception(strErrorText);

            // Fehlermeldung anzeigen
            TMessageBox.Show(window,
                                    strErrorText,
                                    strCaption,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Fehlertext anzeigen
        /// </summary>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <param name="strAddText">Eingabetext</param>
        public static void showErrorText(ResourceManager rm, int iError, String strAddText)
        {
            // Unlike showError, this Text variant has no test-run check, so it opens the box under
            // an NUnit process as well.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            string strCaption = rmLocalZenlaLix.GetString("Error") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            // Every "#" in the found text is later replaced by strAddText: "File # is locked" with
            // "a.txt" becomes "File a.txt is locked". A text without "#" does not show strAddText
            // at all, and a null strAddText makes Replace remove the "#" marks. The fallback
            // "TextNotFound" text goes through the same replacement.
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // Fehlermeldung anzeigen
            TMessageBox.Show(strErrorText.Replace("#", strAddText),
                                    strCaption,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Fehlertext anzeigen
        /// </summary>
        /// <param name="window">form behind message box</param>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <param name="strAddText">Eingabetext</param>
        public static void showErrorText (Control window, ResourceManager rm, int iError, String strAddText)
        {
            // This is the window-owned twin of the method above; the lookup, the fallback and the
            // "#" replacement are the same.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            string strCaption = rmLocalZenlaLix.GetString("Error") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // Fehlermeldung anzeigen
            TMessageBox.Show(window,
                                    strErrorText.Replace("#", strAddText),
                                    strCaption,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Infomeldung anzeigen
        /// </summary>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        public static void showInfo(ResourceManager rm, int iError)
        {
            // The caption uses the library's "Information" word, but the text still comes from an
            // "Error."-prefixed key. Information and error texts therefore share one number range
            // in the caller's resources.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));


            // For iError 7 the caption becomes the localized "Information" text plus " 7", and the
            // icon below is Asterisk instead of Hand.
            string strCaption = rmLocalZenlaLix.GetString("Information") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // Fehlermeldung anzeigen
            TMessageBox.Show(strErrorText,
                                    strCaption,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Infomeldung anzeigen
        /// </summary>
        /// <param name="window">form behind message box</param>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        public static void showInfo(Control window, ResourceManager rm, int iError)
        {
            // The same information lookup as above, with window passed to TMessageBox.Show as the
            // first argument.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));


            string strCaption = rmLocalZenlaLix.GetString("Information") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // Fehlermeldung anzeigen
            TMessageBox.Show(window,
                                    strErrorText,
                                    strCaption,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Infotext anzeigen
        /// </summary>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <param name="strAddText">Eingabetext</param>
        public static void showInfoText(ResourceManager rm, int iError, String strAddText)
        {
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            // iError.ToString() yields the same digits as the Convert.ToString(iError) used
            // elsewhere, so the keys built here match those of the other methods.
            string strCaption = rmLocalZenlaLix.GetString("Information") + " " + iError.ToString();
            String strName = "Error." + iError.ToString();
            // A negative number keeps its minus sign in the key, so iError -3 looks up "Error.-3".
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // Fehlermeldung anzeigen
            TMessageBox.Show(strErrorText.Replace("#", strAddText),
                                    strCaption,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Infotext anzeigen
        /// </summary>
        /// <param name="window">form behind message box</param>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <param name="strAddText">Eingabetext</param>
        public static void showInfoText(Control window, ResourceManager rm, int iError, String strAddText)
        {
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            // The caption and key are built as in the overload without a window; the final
            // replacement uses strAddText the same way.
            string strCaption = rmLocalZenlaLix.GetString("Information") + " " + iError.ToString();
            String strName = "Error." + iError.ToString();
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // Fehlermeldung anzeigen
            TMessageBox.Show(window,
                                    strErrorText.Replace("#", strAddText),
                                    strCaption,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Ballon anzeigen
        /// </summary>
        /// <param name="control">Parent-Control</param>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        public static void showBalloon(Control control , ResourceManager rm ,  int iError)
        {
            // No caption is built for the balloon, so only the message text reaches it; the
            // library manager is needed just for the "TextNotFound" fallback.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // A fresh BalloonHelp is created on every call, and its Text is set before ShowBalloon
            // is called with control.
            BalloonHelp balloon = new BalloonHelp();
            balloon.Text = strErrorText;
            balloon.ShowBalloon(control);
        }

        /// <summary>
        /// Ballon anzeigen
        /// </summary>
        /// <param name="control">Parent-Control</param>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <param name="strAddText">Eingabetext</param>
        public static void showBalloonText(Control control , ResourceManager rm, int iError, String strAddText)
        {
            // This is the balloon counterpart of the Text variants: the same lookup and fallback,
            // then "#" replacement before the text is handed over.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // Fehlermeldung anzeigen
            BalloonHelp balloon = new BalloonHelp();
            // The replacement happens once, on assignment, so for "Value # too large" and "12" the
            // balloon text is "Value 12 too large".
            balloon.Text = strErrorText.Replace("#", strAddText);
            balloon.ShowBalloon(control);
        }

        /// <summary>
        /// Fragemeldung anzeigen
        /// </summary>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <returns></returns>
        public static bool showQuestion(ResourceManager rm, int iError)
        {
            // The caption uses the library's "Question" word, and the box offers Yes and No with
            // the Question icon.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            string strCaption = rmLocalZenlaLix.GetString("Question") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // Fragemeldung anzeigen
            if (TMessageBox.Show(strErrorText,
                                    (strCaption),
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Only a Yes answer gives true.
                return true;
            }
            // No, or any other result of the box, gives false.
            return false;
        }

        /// <summary>
        /// Fragemeldung anzeigen
        /// </summary>
        /// <param name="window">form behind message box</param>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <returns></returns>
        public static bool showQuestion(Control window, ResourceManager rm, int iError)
        {
            // This is the window overload of showQuestion. It has no test-run check, so it opens
            // the box in every process.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            string strCaption = rmLocalZenlaLix.GetString("Question") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // Fragemeldung anzeigen
            if (TMessageBox.Show(window,
                                    strErrorText,
                                    (strCaption),
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fragemeldung anzeigen mit Text als Zusatz
        /// </summary>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <param name="strAddText">Eingabetext</param>
        /// <returns></returns>
        public static bool showQuestionText(ResourceManager rm, int iError, String strAddText)
        {
            // The Yes/No question with "#" replaced by strAddText in the message text. The caption
            // still carries only the number.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            string strCaption = rmLocalZenlaLix.GetString("Question") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // Fragemeldung anzeigen
            if (TMessageBox.Show(strErrorText.Replace("#", strAddText),
                                    (strCaption),
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.Yes)
            {
                
                // True only for Yes, as in showQuestion.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fragemeldung anzeigen mit Text als Zusatz
        /// </summary>
        /// <param name="window">form behind message box</param>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <param name="strAddText">Eingabetext</param>
        /// <returns></returns>
        public static bool showQuestionText(Control window, ResourceManager rm, int iError, String strAddText)
        {
            // The window twin of showQuestionText: the replacement, the caption and the
            // true-only-on-Yes rule are the same.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            string strCaption = rmLocalZenlaLix.GetString("Question") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // Fragemeldung anzeigen
            if (TMessageBox.Show(window,
                                    strErrorText.Replace("#", strAddText),
                                    (strCaption),
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fragemeldung anzeigen
        /// </summary>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <returns></returns>
        public static DialogResult showYesNoCancel(ResourceManager rm, int iError)
        {
            // Returns the DialogResult itself, so callers can tell Yes, No and Cancel apart. The
            // icon is Exclamation, not the Question icon used by showQuestion.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            string strCaption = rmLocalZenlaLix.GetString("Question") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // In a test run the throw means no DialogResult is returned, so callers get the
            // exception in place of an answer.
            if (IsUnitTest)
                throw new Exception(strErrorText);

            // Fragemeldung anzeigen
            return TMessageBox.Show( strErrorText,
                                     strCaption,
                                     MessageBoxButtons.YesNoCancel,
                                     MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Fragemeldung anzeigen
        /// </summary>
        /// <param name="window">form behind message box</param>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <returns></returns>
        static public DialogResult showYesNoCancel(Control window, ResourceManager rm, int iError)
        {
            // The window overload of showYesNoCancel, with the test check before window is used.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            string strCaption = rmLocalZenlaLix.GetString("Question") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            if (IsUnitTest)
                throw new Exception(strErrorText);

            // Fragemeldung anzeigen
            return TMessageBox.Show(window,
                                     strErrorText,
                                     strCaption,
                                     MessageBoxButtons.YesNoCancel,
                                     MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Fragemeldung anzeigen mit Text als Zusatz
        /// </summary>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <param name="strAddText">Eingabetext</param>
        /// <returns></returns>
        public static DialogResult showYesNoCancelText(ResourceManager rm, int iError, String strAddText)
        {
            // Combines the yes/no/cancel box with "#" replacement of strAddText in the message
            // text.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            string strCaption = rmLocalZenlaLix.GetString("Question") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            // The throw carries the text before the "#" replacement, so a test sees the raw
            // resource text.
            if (IsUnitTest)
                throw new Exception(strErrorText);

            // Fragemeldung anzeigen
            return TMessageBox.Show(strErrorText.Replace("#", strAddText),
                                             strCaption,
                                             MessageBoxButtons.YesNoCancel,
                                             MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Fragemeldung anzeigen mit Text als Zusatz
        /// </summary>
        /// <param name="window">form behind message box</param>
        /// <param name="rm">Ressourcemanager</param>
        /// <param name="iError">Fehlernummer</param>
        /// <param name="strAddText">Textzusatz</param>
        /// <returns></returns>
        static public DialogResult showYesNoCancelText(Control window, ResourceManager rm, int iError, String strAddText)
        {
            // The window twin of showYesNoCancelText, with the same test check ahead of the
            // replacement.
            ResourceManager rmLocalZenlaLix = new ResourceManager("ZenlaLix.ZenlaLix", Assembly.GetAssembly(Type.GetType("ZenlaLix.Errors.Error")));

            string strCaption = rmLocalZenlaLix.GetString("Question") + " " + Convert.ToString(iError);
            String strName = "Error." + Convert.ToString(iError);
            string strErrorText = rm.GetString(strName);

            // prüfen, ob vorhanden
            if (strErrorText == null)
                strErrorText = rmLocalZenlaLix.GetString("TextNotFound"); // Kein Meldungstext im Ressourcen-Manager gefunden.

            if (IsUnitTest)
                throw new Exception(strErrorText);

            // Fragemeldung anzeigen
            return TMessageBox.Show(window,
                                     strErrorText.Replace("#", strAddText),
                                     strCaption,
                                     MessageBoxButtons.YesNoCancel,
                                     MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// This is read anew on every access and is not cached. Contains compares ordinally, so a
        /// process named "nunit-console" makes it true, while a name spelled "NUnit" with capital
        /// letters does not.
        /// </summary>
        private static Boolean IsUnitTest
        {
            get
            {
                return System.Diagnostics.Process.GetCurrentProcess().ProcessName.Contains("nunit");
            }
        }
    }  
}
