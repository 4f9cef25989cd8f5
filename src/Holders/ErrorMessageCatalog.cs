/*
 * Maps an error kind to a user-facing message in the language of the current thread's culture. A
 * single lazily created instance holds a table keyed by culture name, where each entry maps five
 * error kinds to text. The lookup first tries a substring match on the culture name. Failing that,
 * it tries a two-letter key for five-character names or a fixed list of preferred names for other
 * lengths, and finally falls back to the en-US entry. The table does not change after construction
 * unless a caller edits the public field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeTor.DalriTor.Localization;

namespace Holders
{
    /// <summary>
    /// Usually reached through Instance, but the public constructor also permits separate
    /// instances, each with its own freshly built table.
    /// </summary>
    internal class ErrorMessageCatalog
    {
        /// <summary>
        /// Backing field for Instance; stays null until Instance is first read.
        /// </summary>
        private static ErrorMessageCatalog instance;
        /// <summary>
        /// The outer key is a culture name as written here: nine entries, among them the neutral
        /// "zh-Hans" rather than a region-specific name. The inner map gives the text for each of
        /// the five error kinds. The field is public and mutable, so keys added by callers take
        /// part in every lookup below. An error kind missing from a locale's inner map makes the
        /// indexers in GetLocalizedMessage throw KeyNotFoundException.
        /// </summary>
        public Dictionary<String, Dictionary<ErrorTypes,String>> LocaleMessages = new Dictionary<String, Dictionary<ErrorTypes, String>> { 
            { "en-US", new Dictionary<ErrorTypes, String>
                {
                    {ErrorTypes.InvalidSerialNumber, "The specified serial number is wrong, invalid or has expired. Please check the serial format and contact technical support if the problem persists."},
                    {ErrorTypes.Cancelled, "You cancelled the activation process. Your software remains in trial mode."},
                    {ErrorTypes.ValidationError, "Some fields have invalid data on the server. Please contact technical support."},
                    {ErrorTypes.ErrorServerFailedToProcessRequest, "A server error occurred on activation server. Please try again later and contact technical support if the problem persists."},
                    {ErrorTypes.BadVersionType, "The specified serial number is for a different product or version type (eval/LTS/commercial)."},
                }
            },
            { "it-IT", new Dictionary<ErrorTypes, String>
                {
                    {ErrorTypes.InvalidSerialNumber, "The specified serial number is wrong, invalid or has expired. Please check the serial format and contact technical support if the problem persists."},
                    {ErrorTypes.Cancelled, "You cancelled the activation process. Your software remains in trial mode."},
                    {ErrorTypes.ValidationError, "Some fields have invalid data on the server. Please contact technical support."},
                    {ErrorTypes.ErrorServerFailedToProcessRequest, "A server error occurred on activation server. Please try again later and contact technical support if the problem persists."},
                    {ErrorTypes.BadVersionType, "The specified serial number is for a different product or version type (eval/LTS/commercial)."},
                }
            },
            { "ru-RU", new Dictionary<ErrorTypes, String>
                {
                    {ErrorTypes.InvalidSerialNumber, "Данный серийный номер неправильный, недействительный или срок его действия истек. Пожалуйста, проверьте формат последовательного и обратитесь в службу технической поддержки, если проблема не исчезнет."},
                    {ErrorTypes.Cancelled, "Вы отменили процесс активации. Ваше ПО остается в пробном режиме."},
                    {ErrorTypes.ValidationError, "Некоторые поля данных имеют неверные данные на сервере. Пожалуйста, обратитесь в службу поддержки клиентов."},
                    {ErrorTypes.ErrorServerFailedToProcessRequest, "Ошибка сервера на активацию сервера. Пожалуйста, попробуйте позже и свяжитесь с технической поддержкой, если проблема не исчезнет."},
                    {ErrorTypes.BadVersionType, "Данный серийный номер относится к другому продукту или типу версии (ознакомительные/LTS/коммерческой)."},
                }
            },
            { "zh-Hans", new Dictionary<ErrorTypes, String>
                {
                    {ErrorTypes.InvalidSerialNumber, "您指定的序列号错误，无效或已过期。请检查序列格式并联系技术支持，如果问题仍然存在。"},
                    {ErrorTypes.Cancelled, "您取消的激活过程。您的软件仍处于试用模式。"},
                    {ErrorTypes.ValidationError, "一些字段在服务器上的数据无效。请联系技术支持。"},
                    {ErrorTypes.ErrorServerFailedToProcessRequest, "服务器错误启动激活服务器。请稍后再试，如果问题仍然存在，请联系技术支持。"},
                    {ErrorTypes.BadVersionType, "指定的序列号是不同的产品或版本类型（回顾/ LTS /商业）。"},
                }
            },
            { "fr-FR", new Dictionary<ErrorTypes, String>
                {
                    {ErrorTypes.InvalidSerialNumber, "Le numéro de série spécifié est incorrect, une invalide ou a expiré. Veuillez vérifier le format de série et de contacter le support en cas de persistance du problème."},
                    {ErrorTypes.Cancelled, "Vous annulez le processus d'activation. Votre logiciel demeure en mode d'essai."},
                    {ErrorTypes.ValidationError, "Certaines données contiennent des données non valides sur le serveur. Veuillez contacter le support technique."},
                    {ErrorTypes.ErrorServerFailedToProcessRequest, "Si une erreur de serveur sur l'activation serveur. Veuillez essayer plus tard et de contacter le support en cas de persistance du problème."},
                    {ErrorTypes.BadVersionType, "Le numéro de série spécifié est pour un produit ou un type de version différent (l'évaluation / LTS / en ligne)."},
                }
            },
            { "es-ES", new Dictionary<ErrorTypes, String>
                {
                    {ErrorTypes.InvalidSerialNumber, "El número de serie especificado es el equivocado, no válido o ha caducado. Por favor, compruebe el formato de serie y contacte con el soporte técnico si el problema persiste."},
                    {ErrorTypes.Cancelled, "Canceló el proceso de activación.Su software se mantiene en modo de prueba."},
                    {ErrorTypes.ValidationError, "Algunos campos tienen datos no válidos en el servidor. Póngase en contacto con el soporte técnico."},
                    {ErrorTypes.ErrorServerFailedToProcessRequest, "Se produjo un error del servidor en el servidor de activación. Por favor, inténtelo de nuevo más tarde y comuníquese con el soporte técnico si el problema persiste."},
                    {ErrorTypes.BadVersionType, "El número de serie especificado es por un producto diferente o un tipo de versión (eval/LTS/comerciales)."},
                }
            },
            { "de-DE", new Dictionary<ErrorTypes, String>
                {
                    {ErrorTypes.InvalidSerialNumber, "Die angegebene Seriennummer ist falsch, ungültig oder ungültig. Bitte überprüfen Sie das Seriennummernformat und kontaktieren Sie den technischen Support, falls das Problem weiterhin besteht."},
                    {ErrorTypes.Cancelled, "Sie haben den Aktivierungsvorgang abgebrochen. Ihre Software bleibt im Testmodus."},
                    {ErrorTypes.ValidationError, "Einige Felder haben ungültige Daten im Server. Bitte kontaktieren Sie den technischen Support."},
                    {ErrorTypes.ErrorServerFailedToProcessRequest, "Ein Serverfehler beim Aktivierungsserver auftrat. Versuchen Sie es später noch einmal und kontaktieren Sie den technischen Support, falls das Problem weiterhin besteht."},
                    {ErrorTypes.BadVersionType, "Die angegebene Seriennummer ist für ein anderes Produkt oder Versionstyp (Evaluierungs / LTS / Gewerbliche)."},
                }
            },
            { "ja-JP", new Dictionary<ErrorTypes, String>
                {
                    {ErrorTypes.InvalidSerialNumber, "指定されたシリアル番号は間違って、無効または期限が切れています。シリアル形式を確認して、問題が解決しない場合は、テクニカルサポートに連絡してください。"},
                    {ErrorTypes.Cancelled, "アクティベーションプロセスをキャンセルしました。ソフトウェアは、試用モードのままです。"},
                    {ErrorTypes.ValidationError, "いくつかのフィールドはサーバー上で無効なデータを持っています。テクニカルサポートに連絡してください。"},
                    {ErrorTypes.ErrorServerFailedToProcessRequest, "アクティベーションサーバー上でサーバーエラーが発生しました。後で再試行し、問題が解決しない場合は、テクニカルサポートに連絡してください。"},
                    {ErrorTypes.BadVersionType, "指定されたシリアル番号は、別の製品またはバージョンタイプ（評価/ LTS /商業）用です。"},
                }
            },
            { "el-GR", new Dictionary<ErrorTypes, String>
                {
                    {ErrorTypes.InvalidSerialNumber, "Τα καθορισμένα σειριακό αριθμό είναι λάθος, άκυρο ή έχει λήξει. Παρακαλώ ελέγξτε τη μορφή σειριακού και να επικοινωνήσετε με την τεχνική υποστήριξη εάν το πρόβλημα παραμένει."},
                    {ErrorTypes.Cancelled, "Ακυρώσατε τη διαδικασία ενεργοποίησης. Το λογισμικό σας παραμένει σε δοκιμαστική λειτουργία."},
                    {ErrorTypes.ValidationError, "Μερικά πεδία έχουν άκυρα στοιχεία στον διακομιστή. Παρακαλοϋμε επικοινωνήστε με την Τεχνική Υποστήριξη."},
                    {ErrorTypes.ErrorServerFailedToProcessRequest, "Σφάλμα διακομιστή ενεργοποίησης συμβεί στην ενεργοποίηση ενός διακομιστή. Παρακαλώ, δοκιμάστε ξανά αργότερα και επικοινωνήστε με την τεχνική υποστήριξη εάν το πρόβλημα παραμένει."},
                    {ErrorTypes.BadVersionType, "Τα καθορισμένα σειριακό αριθμό είναι για διαφορετικά προϊόντα ή τύπου έκδοσης (αξιολόγησης / LTS / εμπορικοποίησης)."},
                }
            },
        };
        /// <summary>
        /// Does no work itself; the field initializer builds the whole table for every new
        /// instance.
        /// </summary>
        public ErrorMessageCatalog()
        {
        }
        public static ErrorMessageCatalog Instance
        {
            get
            {
                // Creates the catalog on the first read and stores it, so later reads return that
                // same object.
                return ErrorMessageCatalog.instance ?? (ErrorMessageCatalog.instance = new ErrorMessageCatalog());
            }
        }
        /// <summary>
        /// Picks one locale's inner map by a chain of culture-name matches, then indexes it by
        /// errorType; every path ends in an indexer, so the result is never null for a kind present
        /// in the chosen map.
        /// </summary>
        public string GetLocalizedMessage(ErrorTypes errorType)
        {
            // Reads the formatting culture (CurrentCulture), not CurrentUICulture; typical values
            // are "de-DE" or "zh-Hans".
            string cultureName = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.CultureName;
            // Matches when the culture name occurs anywhere inside a key, ignoring case. For
            // example, "de-DE" finds "de-DE", and a neutral "fr" finds "fr-FR" because "fr" is a
            // substring of it.
            if (LocaleMessages.Any(entry => entry.Key.IndexOf(cultureName, StringComparison.OrdinalIgnoreCase) > -1))
            {
                // Repeats the same test to take the first matching key in the dictionary's
                // enumeration order, then indexes by error kind; that order is not a documented
                // contract of Dictionary.
                return LocaleMessages[LocaleMessages.Keys.First(key => key.IndexOf(cultureName, StringComparison.OrdinalIgnoreCase) > -1)][errorType];
            }
            // Reached only when no key contains the culture name, for example "pt-BR".
            if (cultureName.Length == 5)
            {
                // Keeps the language part, so "pt-BR" gives "pt".
                string languageCode = cultureName.Substring(0, 2);
                // Needs an exact two-letter key, and the keys in the initializer are all longer.
                // It matches only if such a key was added to the public table; otherwise control
                // falls through to the en-US fallback at the end.
                if (LocaleMessages.ContainsKey(languageCode))
                {
                    return LocaleMessages[languageCode][errorType];
                }
            }
            else
            {
                // Used for culture names of any length other than five that found no match, such
                // as "sr-Latn-RS" or "uz". The names are tried in order, each as a
                // case-insensitive substring of the keys.
                String[] parts = "en-US,zh-CHS,ru-RU,fr-FR,es-ES,de-DE,zh-CN,ja-JP,it-IT,el-GR".Split(',');
                foreach (var part in parts)
                {
                    // Because "en-US" is first in the list and is itself a key, the first pass
                    // matches and returns English while that key exists; later names are tried
                    // only after it has been removed. Neither "zh-CHS" nor "zh-CN" is a substring
                    // of any key in the initializer.
                    if (LocaleMessages.Any(entry => entry.Key.IndexOf(part, StringComparison.OrdinalIgnoreCase) > -1))
                    {
                        return LocaleMessages[LocaleMessages.Keys.First(key => key.IndexOf(part, StringComparison.OrdinalIgnoreCase) > -1)][errorType];
                    }
                }
            }
            
            // Last resort for every path that found nothing, including five-character names with
            // no two-letter key. It throws KeyNotFoundException if en-US has been removed from the
            // table.
            return LocaleMessages["en-US"][errorType];
        }
    }
}
