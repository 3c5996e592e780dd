/*
 * Keeps the program's interface texts in one static Hashtable keyed by language code and lookup
 * name, and turns server time strings and time spans into display text. BuildTranslations fills
 * that table through two private Add overloads: one writes Estonian and English, the other writes
 * eleven languages, and ReplaceOrAdd patches single entries. MSG is the read path. It builds the
 * table on first use if nothing has created it yet, tries the requested language, falls back to
 * English, and finally returns a visible "missing:" marker. MakeTimeLeftString and
 * MakeTimeAgoString build their text from MSG lookups, and GetLanguageNameByCode fills its own
 * separate table on its first call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

namespace MeltaTor
{
    /// <summary>
    /// Holds every UI string in one static Hashtable keyed as "&lt;lang&gt;_&lt;lookup&gt;", for
    /// example "et_menu_play" or "en_game_score". All members are static, so there is one table per
    /// process.
    /// </summary>
    public class Translations
    {
        /// <summary>
        /// Values are stored as object, so MSG converts each hit with ToString. Because the field
        /// is public and assignable, code that sets it to null makes the next MSG call rebuild the
        /// built-in texts, while assigning a new Hashtable replaces every entry at once.
        /// </summary>
        public static Hashtable translations;
        public static int Version;
        /// <summary>
        /// Filled only by BuildTranslations, so it stays null until the first build. Code that
        /// reads it before any MSG call, or after only ReplaceOrAdd calls, sees null.
        /// </summary>
        public static List<string> Languages;
        /// <summary>
        /// Separate from translations and filled only by GetLanguageNameByCode. It is keyed by the
        /// bare two-letter code, not by the "lang_lookup" form.
        /// </summary>
        public static Hashtable LanguageNames;

        /// <summary>
        /// Fills the table with the built-in texts. The Languages list holds only "en" and "et",
        /// even though many keys also carry German, Spanish, Finnish, French, Italian, Lithuanian,
        /// Latvian, Russian and Swedish texts.
        /// </summary>
        public static void BuildTranslations()
        {
            // Running BuildTranslations again replaces Version and the Languages list and rewrites
            // every built-in key, because Add overwrites existing entries. A value set earlier
            // through ReplaceOrAdd for a built-in key is replaced by the built-in text, while keys
            // that BuildTranslations never adds are kept.
            Version = 183;
            // A new list on each call, so a second build still leaves exactly two codes instead of
            // appending duplicates.
            Languages = new List<string>();
            Languages.Add("en");
            Languages.Add("et");

            // This is an eleven-text call: the second argument is English and the fourth is
            // Estonian, so both come out as "OK" here. Lithuanian and Latvian get their own words
            // from positions eight and nine.
            Add("OK","OK","OK","OK","OK","OK","OK","OK","Gerai","Labi!","OK","OK");
            Add("Cancel","Abbrechen","Cancel","Cancelar","Katkesta","Peruuta","Annuler","Cancellare","Atšaukti","Atcelt","Отменить","Avbryt");
      Add("save","SPEICHERN","SAVE","GUARDAR","SALVESTA","TALLENNA","GARDER","SALVARE","IŠSAUGOTI","SAGLABĀT","СОХРАНИТЬ","SPARA");
        Add("send", "SENDEN", "SEND", "ENVIAR", "SAADA", "LÄHETÄ", "ENVOYER", "INVIARE", "SIŲSTI", "NOSŪTĪT", "ОТПРАВИТЬ", "SÄND");
      Add("confirm","Bestätigen","Confirm","Confirmar","Kinnita","Vahvista","Confirmer","Confermare","Patvirtinti","Apstiprināt","Подтвердить","Bekräfta");
      Add("accept","Zustimmen","Accept","Aceptar","Kinnitan","Hyväksy","Accepter","Accettare","Sutinku","Pieņemt","Принимаю","Acceptera");
      Add("decline","Ablehnen","Decline","Denegar","Keeldun","Hylkää","Refuser","Rifiutare","Nesutinku","Noraidīt","Отклонить","Avböj");
      Add("delete_photo","Foto löschen?","Delete the photo?","¿Quieres borrar la foto?","Kustutad foto?","Poista kuva?","Éliminer cette photo?","Vuoi cancellare la foto?","Trinti nuotrauką?","Dzēst fotogrāfiju?","Удалить фотографию?","Radera fotot?");
      Add("delete_yes","Ja","Yes","Sí","Jah","Kyllä","Oui","Si","Taip","Jā","Да","Ja");
      Add("delete_no","Nein","No","No","Ei","Ei","Non","No","Ne","Nē","Нет","Nej");
      Add("report_photo","Als unangemessenes Foto melden?","Do you wish to report this as inappropriate photo?","¿Deseas indicar que esta foto no es apropiada?","Teatan, et foto ei vasta reeglitele või on ebasobiva sisuga?","Haluatko ilmoittaa, että tämä on sopimatto kuva?","Voulez vous notifier que cette photo est impropre?","Vuoi segnalare questa foto come inadatta?","Ar norite pranešti apie šią nuotrauką kaip apie netinkamą?","Vai vēlaties paziņot par šo kā nepiemērotu fotogrāfiju?","Вы хотите, сообщить о фотографии, которая находится в несоответствии с правилами?","Vill du rapportera fotot som olämpligt?");
      Add("yes","Ja","Yes","Sí","Jah","Kyllä","Oui","Si","Taip","Jā","Да","Ja");
      Add("no","Nein","No","No","Ei","Ei","Non","No","Ne","Nē","Нет","Nej");
      
      // Each eleven-text call writes eleven keys, from "de_pleasewait" to "sv_pleasewait", and
      // MSG("pleasewait") picks the one whose prefix matches the current language.
      Add("pleasewait","Etwas Geduld…","One moment...","Un momento...","Palun kannatust...","Hetkinen...","Un moment...","Un attimo...","Minutėlę...","Vienu mirkli...","Один момент...","Ett ögonblick...");
      Add("pleasewait_forfb","Warten auf Facebook...","Waiting for Facebook to respond...","Esperando a que responda Facebook...","Ootan vastust Facebook'ist...", "Odotetaan Fesarin vastausta...", "En attente que Facebook réponde...","Aspettando che Facebook risponda...","Laukiama atsakymo iš „Facebook“...","Gaidām Facebook atbildi...","Ожидание Facebook...","Väntar på att Facebook ska svara...");
      // The lookup is "Connecting" with a capital C, while the texts say loading, so callers must
      // pass the lookup exactly as written here.
      Add("Connecting", "Wird geladen…", "Loading...", "Cargando...", "Käivitan...", "Ladataan...", "Chargement en cours...", "Caricando...", "Įkeliama...", "Ielādē...", "Загрузка...", "Laddar...");
      Add("opening_notification", "Wettbewerbseröffnung…", "Opening notification challenge...", "Abriendo la notificación del concurso...", "Avan viidatud väljakutse...", "Avaa valittua kilpailua...", "Ouvrant notification du concours...", "Aprendo la notificazione del concorso...", "Atidaromas pranešimų konkursas...", "Atver konkursa pieteikumu...", "Открытие конкурса уведомлений...", "Öppnar anmäld tävling...");
      Add("Canceled","Abgebrochen","Cancelled","Cancelado","Katkestatud","Peruutettu","Annulé","Cancellato","Atšaukta","Atcelts","Отменено","Avbruten");
      Add("connection_error","Verbindungsfehler!","Connection error!","¡Error de conexión!","Ühenduse viga!","Yhteyden virhe!","Échec de la connexion!","Errore nella connessione!","Ryšio klaida!","Savienojuma kļūda!","Ошибка соединения!","Anslutningsfel!");
      Add("back","Zurück","Back","Volver","Tagasi","Takaisin","Tourner","Tornare","Atgal","Atpakaļ","Назад","Tillbaka");      
      
      Add("splashTitle1","NIMM AN GLOBALEN UND LOKALEN","PARTICIPATE IN GLOBAL AND LOCAL","¡PARTICIPA EN CONCURSOS DE FOTOGRAFÍA","OSALE KOHALIKEL JA GLOBAALSETEL","OSALLISTU KANSAINVÄLISIIN JA PAIKALLISIN","PRENDEZ PART DANS CONCOURS PHOTO","PARTECIPA IN CONCORSI DI FOTOGRAFIA","DALYVAUKITE PASAULINIUOSE IR VIETINIUOSE","PIEDALIETIES GLOBĀLOS UN LOKĀLOS","УЧАСТВОВАТЬ В ГЛОБАЛЬНЫХ И МЕСТНЫХ","DELTA GLOBALT OCH LOKALT");
      Add("splashTitle2","FOTOWETTBEWERBEN TEIL, GEWINNE PREISE!","PHOTO CONTESTS, WIN REAL PRIZES!","LOCALES E INTERNACIONALES Y GANA PREMIOS DE VERDAD!","FOTOKONKURSSIDEL NING VÕIDA AUHINDU!","KILPAILUIHIN JA VOITA AITOJA PALKINTOJA ","INTERNATIONAUX ET LOCAUX, GAGNEZ DES VRAIES PRIX!","INTERNAZIONALI E LOCALI E VINCE PREMI REALI!","NUOTRAUKŲ KONKURSUOSE BEI LAIMĖKITE PRIZŲ!","FOTOKONKURSOS, IEGŪSTIET REĀLAS BALVAS!","ФОТОКОНКУРСАХ И ВЫИГРАТЬ РЕАЛЬНЫЕ ПРИЗЫ!","I FOTOTÄVLINGAR, VINN FINA PRISER!");
      Add("splash_login","ANMELDEN","LOG IN","INICIAR SESIÓN","LOGI SISSE","KIRJAUDU SISÄÄN","CONNECTER","ACCEDERE","PRISIJUNGTI","PIESAKIETIES","ВХОД","LOGGA IN");
      Add("splash_signup","REGISTRIEREN","SIGN UP (free)","REGISTRARSE","LOO KONTO","LIITY","S'INSCRIRE","ISCRIVERSI","REGISTRUOTIS","PIERAKSTIETIES","РЕГИСТРАЦИЯ","REGISTRERA DIG");
      Add("splash_fb","Via Facebook anmelden","Sign in with Facebook (free)","Regístrate con Facebook","Logi sisse Facebook'iga","Kirjaudu sisään Fesarin kautta", "S'inscrire avec Facebook","Iscriversi con Facebook","Prisijungti naudojant „Facebook“","Pierakstieties ar Facebook kontu","Войти с Facebook","Logga in med Facebook");
      Add("splash_forgot","Daten vergessen?","Forgot password?","¿Olvidaste los registros?","Unustasid andmed?","Unohditko tiedot?","Avez vous oublié les archives?","Hai dimenticato i registri?","Pamiršote duomenis?","Piemirsās dati?","Забыли записи?","Glömt uppgifterna?");
      // The "\n" escapes are real line breaks in the stored text, so a label showing this key
      // spans two lines in every language.
      Add("splash_terms","Durch Registrierung stimme ich den\n Nutzungsbedingungen zu!","By signing up I accept the \n Terms of Service!","Al registrarme, acepto las \n Condiciones de servicio.","Nõustun kasutus-\n tingimustega!","Rekisteröitymällä hyväksyn \n yleiset käyttöehdot!","Avec l'inscription j'accepte les \n Conditions d'utilisation!","Iscrivendomi accetto le \n Condizioni di Servizio.","Registruodamasis (-i) sutinku su \n paslaugų teikimo sąlygomis!","Pierakstoties es piekrītu \n Pakalpojumu noteikumiem!","Зарегистрировавшись я соглашаюсь с \n Условиями!","Genom att registrera mig accepterar jag \n användarvillkoren!");
      Add("pull_to_refresh","Zum Aktualisieren herunterscrollen…","Pull down to refresh...","Tira hacia abajo para actualizar...","Värskendamiseks vea allapoole...","Vetää alas päivittääksesi...","Baisser pour rafraîchir...","Tira giù per aggiornare...","Atnaujinkite traukdami žemyn...","Novelciet lejup, lai atsvaidzinātu...","Потяните вниз чтобы обновить …","Dra ner för att uppdatera...");
      Add("release_to_refresh","Jetzt loslassen…","Release now...","Suelta ahora...","Lase nüüd lahti...","Vapauta nyt...","Relâcher...","Rilascia adesso...","Dabar atleiskite...","Tagad atlaidiet...","Отпустите сейчас...","Släpp nu...");
      Add("tap_to_refresh","Zum Aktualisieren drücken...","Tap to refresh...","Toca para actualizar...","Toksa värskendamiseks...","Kosketa päivittääksesi …","Touchez pour rafraîchir...","Tocca per aggiornare...","Bakstelėkite ir atnaujinkite...","Pieskarieties, lai atsvaidzinātu...","Нажмите чтобы обновить...","Tryck för att uppdatera...");
      // This is a two-text call, so Estonian comes first. Only "et_splash_playasguest" and
      // "en_splash_playasguest" exist, and a German user gets "PLAY AS GUEST" through MSG's
      // English fallback.
      Add("splash_playasguest","MÄNGI KÜLALISENA","PLAY AS GUEST");
      
      Add("account_login","E-Mail:","Login e-mail:","Correo electrónico para iniciar sesión:","E-post:","Sähköposti:","Email de connexion:","Email di accesso:","Prisijungimo el. paštas:","Pieteikties e-pastā:","Эл.почта","Inloggning e-post:");
      Add("account_password","Passwort:","Password:","Contraseña:","Salasõna:","Salasana:","Mot de passe:","Password:","Slaptažodis:","Parole:","Пароль:","Lösenord:");
      Add("account_name","Dein Name:","Your name:","Tu nombre:","Sinu nimi:","Nimesi:","Votre nom:","Il tuo nome:","Jūsų vardas:","Jūsu vārds:","Имя:","Ditt namn:");
      Add("account_noemail","Benutzername (E-Mail) eingeben!","Enter username (e-mail)!","¡Indica tu nombre de usuario (correo electrónico)!","Sisesta kasutajatunnus (e-post)!","Syötä käyttäjätunnuksesi (sähköposti)!","Indiquez votre nom d'utilisateur (email)!","Scrive il nome di utente (email)!","Įveskite naudotojo vardą (el. paštą)!","Ievadiet lietotājvārdu (e-pastu)!","Введите имя пользователя (адрес электронной почты)!","Ange användarnamn (e-post)!");
      Add("account_incorrectemail","Ungültige E-Mail!","Entered e-mail is invalid!","¡El correo electrónico que has indicado no es válido!","Palun sisesta korrektne e-post!","Syötetty sähköposti on virheellinen!","L'email indiqué n'est pas valide!","L'email indicato non è valido!","Įvestas netinkamas el. paštas!","Ievadītais e-pasts ir nepareizs!","Такой адрес эл. почты является недействительным!","Ogiltig e-postadress!");
      Add("account_nopsw","Bitte Passwort eingeben!","Please enter password!","¡Escribe la contraseña, por favor!","Palun sisesta parool!","Kirjoita salasana!","Merci d'indiquer votre mot de passe!","Scrive la tua password!","Įveskite slaptažodį!","Lūdzu, ievadiet paroli!","Пожалуйста, введите пароль!","Ange lösenord!");
           Add("account_pswshort","Passwort ist etwas zu kurz!","Password is a bit too short!","¡La contraseña es un poco demasiado corta!","Parool on pisut lühike!","Salasana on vähän liian lyhyt!","La mot de passe est un peu trop courte!","La password è un po' troppo corta!","Slaptažodis šiek tiek per trumpas!","Parole nedaudz par īsu!","Пароль является слишком коротким!","Lösenordet är lite för kort!");
           Add("account_noname", "Name ist etwas zu kurz!", "Name is a bit too short!", "¡El nombre es un poco demasiado corto!", "Nimi on pisut lühike!", "Nimi on vähän liian lyhyt!", "Le nome est un peu trop court!", "IL nome è un po' troppo corto!", "Vardas šiek tiek per trumpas!", "Vārds nedaudz par īsu!", "Имя слишком короткое!", "Namnet är lite för kort!");
           Add("account_resetdone", "Passwortänderungslink an E-Mail gesandt!", "Password change link was sent to e-mail!", "Se envió a tu correo electrónico un enlace para cambiar la contraseña.", "Parooli muutmise link saadetud e-postile!", "Salasanan vaihto linkki lähetetään sähköpostiin!", "Le lien pour changer la mot de passe a vient d'être envoyé a votre email!", "Un link per cambiare la password è stato inviato alla tua email!", "Slaptažodžio keitimo nuoroda išsiųsta el. paštu!", "Paroles nomaiņas adresi mēs nosūtījām uz e-pastu!", "Ссылка для изменения пароля была отправлена на вашу электронную почту!", "Lösenordets ändringslänk skickades till e-posten!");
      Add("account_agree", "Stimme zu", "I Agree", "Acepto", "Nõustun", "Hyväksyn", "D'accord", "Accetto", "Sutinku", "Es piekrītu", "Я согласен", "Jag accepterar");
      Add("account_disagree", "Stimme nicht zu", "I disagree", "No acepto", "Keeldun", "En hyväksy", "Pas d'accord", "Non accetto", "Nesutinku", "Es nepiekrītu", "Я не согласен", "Jag accepterar inte");
      // The angle brackets are part of the stored text, for example "<not selected>" in English.
      Add("account_notselected", "<nicht gewählt>", "<not selected>", "<no seleccionado>", "<valimata>", "<ei valittu>", "<pas sélectionné>", "<non selezionato>", "<nepasirinkta>", "<nav izvēlēts>", "<не выбран>", "<inte vald>");
      // Several texts carry trailing spaces. They are part of the stored value and MSG returns
      // them unchanged, so trimming them here changes the string the screen receives.
      Add("account_navbar","ZURÜCK","BACK","VOLVER","TAGASI","TAKAISIN","TOURNER  ","TORNARE ","ATGAL","Atpakaļ","НАЗАД     ","TILLBAKA");
      Add("settings_title","EINSTELLUNGEN","SETTINGS","AJUSTES","SEADED","ASETUKSET","PARAMÈTRES  ","IMPOSTAZIONI ","NUSTATYMAI","Iestatījumi","НАСТРОЙКИ  ","INSTÄLLNINGAR");
      Add("settings_ispublic","Öffentliches Profil!","Public profile!","¡Perfil público!","Profiil on avalik!","Julkinen profiili","Profil public!","Profilo pubblico!","Viešasis profilis!","Publisks profils!","Открытый профиль","Offentlig profil!");
      Add("settings_detectlocation","Automatisch erkennen","Detect automatically","Detectar automáticamente","Määra automaatselt","Tunnista automaattisesti","Détecter automatiquement","Rilevare automaticamente","Automatiškai aptikti","Noteikt automātiski","Установить автоматический","Identifiera automatiskt");
      Add("settings_location","Standort","Location","Emplazamiento","Asukoht","Sijainti","Localisation","Localizzazione","Vieta","Vieta","Местоположение","Plats");
      Add("settings_selcountry","LAND AUSWÄHLEN","SELECT COUNTRY","SELECCIONAR PAÍS","VALI RIIK","VALITSE MAA","SÉLECTIONNER PAYS","SCEGLIERE PAESE","PASIRINKITE ŠALĮ","IZVĒLIETIES VALSTI","ВЫБРАТЬ СТРАНУ","VÄLJ LAND");
      Add("settings_selregion","REGION AUSWÄHLEN","SELECT REGION","SELECCIONAR REGIÓN","VALI PIIRKOND","VALITSE ALUE","SÉLECTIONNER RÉGION","SCEGLIERE REGIONE","PASIRINKITE REGIONĄ","IZVĒLIETIES REĢIONU","ВЫБРАТЬ РЕГИОН","VÄLJ OMRÅDE");
      Add("settings_country","Land:","Country:","País:","Riik:","Maa:","Pays:","Paese:","Šalis:","Valsts:","Страна:","Land:");
      Add("settings_region","Nächste Stadt:","Nearest city:","Ciudad más cercana:","Lähim linn:","Lähin kaupunki:","Ville plus proche:","Città più vicina:","Artimiausias miestas:","Tuvākā pilsēta:","Ближайший город:","Närmaste stad:");
      Add("editprofile_name","Name","Name","Nombre","Nimi","Nimi","Nom","Nome","Vardas","Nosaukums","Имя ","Namn");
      Add("editprofile_email","E-Mail","E-mail","Correo electrónico","E-post","Sähköpostiosoite","Email  ","Email","El. paštas","E-pasts","Эл.почта","E-post");
      Add("editprofile_changeimage","Profilbild ändern","Change profile image","Cambiar la imagen de perfil","Muuda profiilipilti","Vaihda profiilikuva","Changer image du profil","Cambiare l'immagine del profilo","Keisti profilio vaizdą","Nomainīt profila attēlu","Изменить фотографию профиля","Ändra profilbild");
      Add("editprofile_changepsw","Passwort ändern","Change password","Cambiar la contraseña","Muuda salasõna","Vaihda salasana","Changer mot de passe    ","Cambiare la password","Keisti slaptažodį","Nomainīt paroli","Изменить пароль","Ändra lösenord");
      Add("editprofile_changepsw_title","PASSWORT ÄNDERN","CHANGE PASSWORD","Cambiar la contraseña","MUUDA SALASÕNA","VAIHDA SALASANA","CHANGER MOT DE PASSE ","CAMBIARE LA PASSWORD ","KEISTI SLAPTAŽODĮ","NOMAINĪT PAROLI","ИЗМЕНИТЬ ПАРОЛЬ  ","ÄNDRA LÖSENORD");
      Add("editprofile_willsendlink","Check Deine E-Mail, um das Passwort zu ändern.","Check your e-mail to proceed with password change.","Comprueba tu correo electrónico para seguir adelante con el cambio de contraseña. ","Link parooli muutmiseks saadetakse Sinu e-postile.","Tarkista sähköpostisi edetä salasanan vaihtoon.","Vérifiez votre email pour continuer avec le changement de la mot de passe.","Controlla la tua email per procedere con il cambiamento della password. ","Jei norite tęsti slaptažodžio keitimo procesą, patikrinkite savo el. paštą.","Pārbaudiet savu pastu, lai turpinātu paroles nomaiņu.","Проверить почту чтобы приступить к изменению пароля.","Kontrollera din e-post för att gå vidare med ändringen av lösenordet.");
      

      Add("settings_language","Sprache","Language","Idioma","Keel","Kieli","Langue","Lingua","Kalba","Valoda","Язык","Språk");

      // From here most keys use the two-text overload. For the nine languages other than Estonian
      // and English they resolve to the English text through MSG's fallback.
      Add("menu_title","FuzzLines","FuzzLines");
      Add("menu_play","ALUSTA UUT MÄNGU","START NEW GAME");
      Add("menu_continue","JÄTKA MÄNGU","CONTINUE GAME");
      Add("menu_challenges","VÄLJAKUTSED","CHALLENGES");
      Add("menu_teamplay","MEESKONNAMÄNG","TEAMPLAY");
      Add("menu_rankings","EDETEABELID","RANKINGS");
      Add("menu_account","KONTO JA SEADED","ACCOUNT AND SETTINGS");
      Add("menu_invite","Freunde einladen","Invite friends","Invita a tus amigos","Kutsu sõpru","Invite friends","Inviter vos amis","Invita i tuoi amici","Pakviesti draugų","Uzaicināt draugus","Пригласить друзей","Bjud in vänner");
      Add("menu_help","JUHISED","HELP");
      
      Add("game_score","Punktid","Score");
      Add("game_moves","Käike","Moves");
      
      // game_level0 to game_level4 are five keys that differ only in their numeric suffix. There
      // is no game_level5, so a lookup built from any other number returns the "missing:" text.
      Add("game_level0","Algaja","Novice");
      Add("game_level1","Õpilane","Beginner");
      Add("game_level2","Vilunud","Competent");
      Add("game_level3","Meister","Master");
      Add("game_level4","Võimatu","Insane");
      
      // {0} is the level name and {1} and {2} are counts, filled by string.Format. Every
      // translation of these keys must keep all three placeholders, or the formatting will fail or
      // drop a value.
      Add("game_newlevel0","Mäng '{0}' tasemel\nSiin on vaja ritta saada {1} karvapalli. Igal sammul tuleb {2} uut karvapalli.","You are playing at {0} level\nNow you need to align {1} fuzzballs and every step brings {2} new fuzzballs.");
      // The "1" variants differ from the "0" variants only in their first sentence, and the "x"
      // variants add a sentence about an extra ball every second step. All four use the three
      // values in the same order, so one string.Format call fits any of them.
      Add("game_newlevel1","Jõudsid '{0}' tasemele!\nSiin on vaja ritta saada {1} karvapalli. Igal sammul tuleb {2} uut karvapalli.","You have reached {0} level!\nNow you need to align {1} fuzzballs and every step brings {2} new fuzzballs.");
      Add("game_newlevel0x","Mäng '{0}' tasemel\nSiin on vaja ritta saada {1} karvapalli. Igal sammul tuleb {2} uut karvapalli, igal teisel sammul lisapall.","You are playing at {0} level\nNow you need to align {1} fuzzballs and every step brings {2} new fuzzballs. Every second steps adds one fuzzball.");
      Add("game_newlevel1x","Jõudsid '{0}' tasemele!\nSiin on vaja ritta saada {1} karvapalli. Igal sammul tuleb {2} uut karvapalli, igal teisel sammul lisapall.","You have reached {0} level!\nNow you need to align {1} fuzzballs and every step brings {2} new fuzzballs. Every second steps adds one fuzzball.");

      Add("game_headsup","Tähelepanu!","Level!");
      Add("game_warning","Hoiatus!","Warning!");
      Add("game_continue","KASUTA ABIVAHENDEID JA JÄTKA MÄNGU","USE TOOLS AND CONTINUE GAME");
        Add("game_challenge", "ESITA VÄLJAKUTSE SÕPRADELE", "CHALLENGE FRIENDS WITH THIS GAME");
      Add("game_startnew","ALUSTA UUT MÄNGU","START NEW GAME");
      Add("game_leave","TAGASI PÕHIAKNASSE","RETURN TO MAIN MENU");
      Add("game_overtitle","LAUD ON TÄIS!","GAMEBOARD IS FULL!");
      Add("game_options","Valikud:","Your options:");
      // {0} receives the score. Keep the placeholder in both languages.
      Add("game_yourscore","Sinu punktisumma on {0}","Your current score is {0}");
      // Also uses {0}. With string.Format, a placeholder that has no matching argument throws
      // FormatException, while extra arguments are ignored.
      Add("game_yourhighscore","Sinu parim punktisumma on {0}","Your best ever score is {0}");
      Add("game_yourhighscore_guest","Külalismängijatele punktid ei salvestu","No highscore for guest players");
      
      // game_next through game_team are short captions, each stored under the et_ and en_ prefixes
      // only.
      Add("game_next","Tulemas","Next");
      Add("game_newgame","Uus mäng","New game");
      Add("game_undo","Tagasi","Undo");
      Add("game_tools","Vahendid", "Tools");
      Add("game_settings","Seaded","Settings");
			Add("game_team", "Loo tiim", "Start team");
			
      Add("game_spraycans","VÄRVIPINTSLID","PAINTBRUSHES");
      // Callers pass the lookup name game_spraycans, while the stored English text reads
      // "PAINTBRUSHES". The name and the text are matched only through this key.
      Add("game_paintbombs","VÄRVIPOMMID","PAINT BOMBS");
      Add("game_owned", "KONTOL ON:", "OWNED:");
      Add("game_used", "KASUTATUD SELLES MÄNGUS:", "USED IN THIS GAME:");
      Add("game_ready", "LUBATUD SELLES MÄNGUS:", "ALLOWED TO USE IN THIS GAME:");
      Add("game_usenow", "KASUTA", "USE NOW");
      Add("game_close","SULGE","CLOSE");
      Add("game_earn","TEENI","EARN TOOLS");
      Add("game_earn_off", "EEMALDA REKLAAM", "TURN ADS OFF");
      Add("game_buy","OSTA","BUY TOOLS");
      Add("game_selectcolor","LOHISTA JA SIIS VALI VÄRV","DRAG TOOL AND THEN TAP ON COLOR BUTTON");
      Add("game_losescore","Uue mängu alustamisega katkeb praegune pooleliolev mäng ning punkte ei arvestata! Kas jätkan?","Current unfinished game will be lost! Continue?");

      Add("game_settings_sound","HELIEFEKTID","SOUND EFFECTS");
      Add("game_settings_music","TAUSTAMUUSIKA","PLAY MUSIC");
      Add("game_settings_track","MÄNGIB PALA: ","PLAYING TRACK: ");
      Add("game_settings_level","RASKUSASTE: ","DIFFICULTY: ");
      
      // The Estonian texts of game_tool1added and game_tool2added end with a space, which MSG
      // returns as stored.
      Add("game_tool1added", "VÄRVIPOMM SAADAVAL ", "PAINT BOMB AVAILABLE");
      Add("game_tool2added", "VÄRVIPINTSEL SAADAVAL ", "PAINTBRUSH AVAILABLE");
        Add("game_guestmaxused", "Külalismängija kasutused otsas!", "Guest player maximum used!");
        Add("game_nomusic", "Pole veel kohal...", "Still downloading...");
        Add("game_nowifi", "Allalaadimiseks on vaja WiFi...", "Need WiFi for download...");
        Add("game_nocans", "Kahjuks on värvipintslid Sinu kontol otsas!", "Sorry, you have no paint pencils left on your account!");
        Add("game_nobombs", "Kahjuks on värvipommid Sinu kontol otsas!", "Sorry, you have no paint bombs left on your account!");
				Add("game_earntext", "Abivahendeid tuleb juurde kui:\n - kutsud sõpru, \n - esitad väljakutseid, \n - võidad väljakutse, \n - kui mängu ajal on reklaam sisse lülitatud (pintslid) ja aegajalt klikid reklaamile (pommid).", "You will earn tools by: \n - inviting friends, \n - challenging friends, \n - winning challenges, \n - when playing game with ads turned on (pencils) and clicking on ads (bombs).");
                Add("game_adstext", "Kas lülitame reklaami sisse?", "Turn on ads now?");

        // This call spans two source lines, with Estonian as the first text and English as the
        // second. The "\n\n" leaves an empty line before the closing question.
        Add("game_guest_no_tools", "Kahjuks külalisena ei saa mängus abivahendeid kasutada.\nMängijaks registreerimine aha on kiire, lihtne ja tasuta.\n\nKas soovid registreeruda kohe?", 
          "Sorry, guest players cannot use tools. Please register, its easy, fast and free.\n\nRegister now?");
        Add("game_guestcantbuy", "Külalisena ei saa abivahendeid juurde osta ega muumoodi saada. Samuti ei salvestu tulemused. Mängijaks registreerimine on kiire, lihtne ja tasuta.\n\nKas soovid registreeruda kohe?", 
          "Sorry, guest players cannot buy or earn tools. Please register, its easy, fast and free.\n\nRegister now?");

        // game_buy_loading and "Connecting" both give "Loading..." in English but are separate
        // entries, so editing one leaves the other as it is.
        Add("game_buy_loading", "Laadimine...", "Loading...");
        // {0} is filled in by the caller, and both texts must keep it.
        Add("game_buy_btn", "Osta {0}", "Buy {0}");
        Add("game_buyok", "Ost sooritatud.", "Transaction completed.");
        Add("game_buyfailed", "Ost katkestati!", "Transaction cancelled!");
        Add("game_googleplayproblem", "Kahjuks ei võimalda Google Play veel Eesti ettevõtetel makseid vastu võtta.", "Sorry, Google Play is not supporting payments!");

        // {0} is the bonus point count and must remain in both texts.
        Add("game_extraspeedscore", "{0} lisapunkti kiire mängu eest!", "Extra {0} points for fast play!");
        Add("game_toolowscore", "Väljakutse tegemiseks peab punktisumma olema suurem kui 10000!", "Sorry, you need get score at least 10000 to create challenges!");
        Add("game_thisischallenge", "VÄJLAKUTSE MÄNG", "THIS IS A CHALLENGE GAME");
        Add("game_topscoreby", "PARIM TULEMUS", "TOP SCORE BY");
        Add("game_backtonormal", "Kas soovite uuesti proovida väljakutse mängu?", "Do you wish to try this challenge game again?");


        // This eleven-text call is spread over several source lines, so count the arguments when
        // editing. A missing or extra argument fails to compile, because only overloads with three
        // or twelve parameters exist, but two swapped texts silently move to each other's
        // language.
        Add("fb_login_missing", "Diese Eigenschaft erfordert die Facebook-Anmeldung. Deine Anmeldeinfo fehlt oder ist abgelaufen. Bitte melde Dich ab und mit Facebook wieder an.",
          "This feature requires Facebook login. Currently log in info is missing or is expired. Please sign out and log in again with Facebook.",
          "Para esta función necesitas haber iniciado sesión en Facebook. Ahora mismo no hay información sobre tu sesión o ha expirado por favor, vuelve a iniciar la sesión en Facebook.",
          "Sõprade kutsumiseks on vajalik Facebooki kaudu sisselogmine. Hetkel logimisinfo puudub või on aegunud. Palun logi välja ja sisene Fuzzlines'i uuesti Facebooki sisselogimist kasutades.",
          "This feature requires Facebook login. Currently log in info is missing or is expired. Please sign out and log in again with Facebook.",
          "Pour cette fonction vous devez être connecté à Facebook. Maintenant il n'y a pas information sur votre connexion ou bien c'est périmé. Merci de vous reconnecter à Facebook. ",
          "Questa funzione richiede di avere iniziato una sessione di Facebook. Adesso non c´è informazione al riguardo oppure la tua sessione è scaduta, quindi ti preghiamo di tornare ad accedere a Facebook.",
          "Norint naudotis šia funkcija reikia prisijungti prie „Facebook“. Nėra esamos prisijungimo informacijos arba ji nebegalioja. Atsijunkite ir prisijunkite dar kartą naudodami „Facebook“.",
          "Šai funkcijai nepieciešama Facebook pieteikšanās. Patlaban pieteikšanās informācijas nav vai arī tā ir novecojusi. Lūdzu, atsakieties un vēlreiz piesakieties, izmantojot Facebook.",
          "Эта функция требует регистрации в Facebook. В настоящее время информация о входе отсутствует или истекла. Пожалуйста, выйдите из системы и войдите снова через Facebook. ",
          "");
        
        // Both texts are identical, so every language shows "FACEBOOK" for this key.
        Add("invite_invitenow","FACEBOOK","FACEBOOK");
        Add("invite_email", "EMAIL", "EMAIL");
        Add("invite_selectall", "ALLE AUSWÄHLEN", "SELECT ALL", "MARCAR TODOS", "VALI KÕIK", "SELECT ALL", "CHOISIR TOUS", "SCEGLIERE TUTTI", "ŽYMĖTI VISKĄ", "IZVĒLĒTIES VISU", "ВЫБРАТЬ ВСЕ", "VÄLJ ALLA");
        Add("invite_unselectall", "ALLE ABWÄHLEN", "UNSELECT ALL", "DESMARCAR TODOS", "TÜHISTA VALIK", "UNSELECT ALL", "ÉCARTER TOUS", "ESCLUDERE TUTTI", "ATŽYMĖTI VISKĄ", "ATCELT VISU IZVĒLI", "ОЧИСТИТЬ ВЫБОР", "AVMARKERA ALLA");
        Add("invite_selected", "AUSGEWÄHLT", "SELECTED", "MARCADOS", "VALITUD", "SELECTED", "CHOISIS", "SCELTI", "PASIRINKTA", "IZVĒLĒTIE", "ВЫБРАННЫЕ", "VALDA");
        Add("invite_unselected", "ABGEWÄHLT", "UNSELECTED", "DESMARCADOS", "EI", "UNSELECTED", "ÉCARTÉS", "ESCLUSI", "NEPASIRINKTA", "IZVĒLE ATCELTA", "НЕОТОБРАННЫЕ", "AVMARKERADE");
        Add("invite_following", "Folgend", "Following", "Siguiendo", "Jälgin", "Following", "Abonné", "Following", "Stebima", "Seko", "Подписчик", "Följer");
        Add("invite_notfollowing", "Nicht folgend", "Not following", "No siguiendo", "Ei jälgi", "Not following", "Desabonné", "Non seguendo", "Nestebima", "Neseko", "Не подписчик", "Följer inte");
        Add("invite_unfollowall", "KEINEM FOLGEN", "UNFOLLOW ALL", "DEJAR DE SEGUIR A TODOS", "LÕPETA", "UNFOLLOW ALL", "SE DESABONNER DE TOUS", "SMETTERE DI SEGUIRE TUTTI", "NEBESTEBĖTI VISKO", "NESEKOT NEVIENAM", "ОТПИСАТЬСЯ ОТ ВСЕХ", "SLUTA FÖLJA ALLA");
        Add("invite_followall", "ALLEN FOLGEN", "FOLLOW ALL", "SEGUIR A TODOS", "JÄLGI KÕIKI", "FOLLOW ALL", "S'ABONNER À TOUS", "SEGUIRE TUTTI", "STEBĖTI VISKĄ", "SEKOT VISIEM", "ПОДПИСАТЬСЯ НА ВСЕХ", "FÖLJ ALLA");
        // {0} is the number of selected friends. Every translation must keep the placeholder.
        Add("invite_sendinvite", "{0} Freunde von Facebook einladen", "Invite {0} friends from Facebook", "Invitar a {0} amigos de Facebook", "Kutsu Facebookist {0} sõpra", "Invite {0} friends from Facebook", "Inviter {0} amis de Facebook", "Invitare {0} amici di Facebook", "Kviesti {0} draugus (-ų) iš „Facebook“", "Uzaiciniet {0} draugus no Facebook", "Пригласить {0} друзей из Facebook", "Bjud in {0} vänner från Facebook");
        Add("invite_title", "FREUNDE EINLADEN", "INVITE FRIENDS", "INVITAR A TUS AMIGOS", "KUTSU SÕPRU", "INVITE FRIENDS", "Inviter vos amis", "INVITARE I TUOI AMICI", "PAKVIESTI DRAUGŲ", "UZAICINĀT DRAUGUS", "ПРИГЛАСИТЬ ДРУЗЕЙ", "BJUD IN VÄNNER");
        // "settings_language" is registered a second time here. Because Add overwrites, this call
        // determines the stored values.
        Add("settings_language", "Sprache", "Language", "Idioma", "Keel", "Kieli", "Langue", "Lingua", "Kalba", "Valoda", "Язык", "Språk");
        // Unlike invite_sendinvite above, this key has no placeholder, so its text can be shown
        // without string.Format.
        Add("invite_sendinvite1", "Suche Freunde aus Facebook", "Search friends from Facebook", "Buscar amigos de Facebook", "Otsi Facebookist", "Etsi Fesarista", "Rechercher des amis de Facebook", "Cerca amici su Facebook", "Ieškoti draugų iš Facebook", "Meklēt draugus no Facebook", "Поиск друзей из Facebook", "Sök vänner från Facebook");
        Add("invite_sendnowbtn", "SAADA KUTSE", "SEND INVITE");
        Add("invite_sendto", "Sõbra e-mail:", "Friends email:");
        Add("invite_emailsent", "E-kiri saadetud!", "Email was sent!");
        Add("invite_request cancelled", "Katkestatud!", "Request cancelled");
        Add("invite_cometofuzzlines", "Tule FuzzLinesit mängima!", "Come to play FuzzLines!");



        // The ranking keys use the two-text overload with Estonian first.
        Add("ranking_title", "EDETABEL", "RANKINGS");
        Add("ranking_worldtop", "ÜLEMAAILMNE TOP", "WORLD TOP");
        Add("ranking_regiontop", "TOP", "TOP");
        Add("ranking_friendstop", "SÕPRADE TOP", "FRIENDS TOP");




        // challenge_title holds the same two texts as menu_challenges, but they are separate keys
        // and can be changed independently.
        Add("challenge_title", "VÄLJAKUTSED", "CHALLENGES");
        Add("challenge_play", "MÄNGI", "PLAY");
        Add("challenge_view", "VAATA", "VIEW");
        Add("challenge_ended", "LÕPPENUD", "CHALLENGE ENDED");
        // The three challenge_remaining_* keys are complete labels of their own. They are separate
        // from the daysleft, hoursleft and minutesleft keys that MakeTimeLeftString reads.
        Add("challenge_remaining_days", "PÄEVA LÕPUNI", "DAYS REMAINING");
        Add("challenge_remaining_hours", "TUNDI LÕPUNI", "HOURS REMAINING");
        Add("challenge_remaining_minutes", "MINUTIT LÕPUNI", "MINUTES REMAINING");
        // challenge_participants and challenge_participant are a plural and a singular label. This
        // table does no plural selection, so the caller chooses which key to pass.
        Add("challenge_participants", "OSALEJAT", "PARTICIPANTS");
        Add("challenge_participant", "OSALEJA", "PARTICIPANT");
        Add("challenge_topscore", "PARIM:", "TOP SCORE:");
        Add("challenge_myself", "MINA", "ME");
        
        Add("challengedetail_title", "VÄLJAKUTSE", "CHALLENGE");
        Add("challengedetail_challenger", "väljakutse esitaja", "challenger");
        Add("challengedetail_leader", "esikoht", "current leader");
        Add("challengedetail_score", "Punktid:", "Score:");
        Add("challengedetail_moves", "Käigud:", "Moves:");
        Add("challengedetail_tries", "Mänge:", "Tries:");
        Add("challengedetail_participants", "Osalejad ja kutsutud:", "Participating:");
        Add("challengedetail_message", "Saada teade", "Message");
        Add("challengedetail_invited", "KUTSUTUD", "INVITED");
        Add("challengedetail_messagetitle", "Sisesta teade", "Enter message");

        Add("challenge_invitemore", "KUTSU JUURDE", "INVITE MORE");
        Add("challenge_invitetitle", "KUTSU", "INVITE");
        Add("challenge_invite1", "kõik mängijad viimasest väljakutsest", "all players from my last challenge");
        Add("challenge_invite2", "kõik kes mind on kunagi kutsunud", "all who has ever challenged me");
        Add("challenge_invite3", "minu Facebooki sõbrad siin", "all my Facebook friends here");
        // The "5" in these texts is literal text, not a placeholder, so no string.Format is
        // needed.
        Add("challenge_invite4", "5 juhuslikku mängijat samast linnast", "5 random persons from my city");
        Add("challenge_invite5", "5 juhuslikku mängijat üle maailma", "5 random persons worldwide");

    }

        /// <summary>
        /// Sets or replaces a single string for one language after the built-in table exists, using
        /// the same "&lt;lang&gt;_&lt;lookup&gt;" key scheme as MSG. Replacing an existing key
        /// overwrites it; a new key is added.
        /// </summary>
        public static void ReplaceOrAdd(string lookup, string lang, string value)
        {
            // Neither lang nor lookup is checked against the Languages list, so any string gets
            // its own key. A null value is stored as well; MSG then treats that entry as absent
            // and falls back to English, or to the "missing:" text when the English entry is also
            // null.
            if (translations == null)
            {
                translations = new Hashtable();
            }

            // For example, lookup "expired" with lang "et" gives the key "et_expired", which
            // MakeTimeLeftString later reads through MSG("expired").
            string tmpLookup = lang + "_" + lookup;
            if (translations.ContainsKey(tmpLookup))
            {
                translations[tmpLookup] = value;
            }
            else
            {
                // This branch is reached only for keys not yet present, so this Add cannot hit a
                // duplicate key.
                translations.Add(tmpLookup, value);
            }
        }

      /// <summary>
      /// The two-text overload takes Estonian first and English second. The eleven-text overload
      /// below takes the codes in alphabetical order (de, en, es, et, ...), so English comes second
      /// there and Estonian fourth. Keep the argument order of each overload when adding a key.
      /// </summary>
      private static void Add(string lookup,string textET,string textEN)
      {
          // Creating the table here lets BuildTranslations run without any earlier setup, because
          // the first Add of a build creates it.
          if (translations == null)
          {
              translations = new Hashtable();
          }

        // A later Add for the same lookup overwrites the earlier value instead of throwing,
        // because Hashtable.Add would throw on a duplicate key. That makes the order of Add calls
        // in BuildTranslations significant: the last call wins.
        string tmpLookup = "et_" + lookup;
        // Estonian is written under "et_". For example, Add("game_score","Punktid","Score") stores
        // "et_game_score" = "Punktid".
        if (translations.ContainsKey(tmpLookup))
        {
          translations[tmpLookup] = textET;
        }
        else
        {
          translations.Add(tmpLookup, textET);
        }

        // The same lookup with the "en_" prefix receives the second argument. No other language
        // key is written, which is why MSG's English fallback covers the other languages.
        tmpLookup = "en_" + lookup;
        if (translations.ContainsKey(tmpLookup))
        {
          translations[tmpLookup] = textEN;
        }
        else
        {
          translations.Add(tmpLookup, textEN);
        }

      }

      /// <summary>
      /// Writes one entry per language code. The parameter order is de, en, es, et, fi, fr, it, lt,
      /// lv, ru, sv, so a text placed in the wrong position lands under the wrong language without
      /// any error.
      /// </summary>
      private static void Add(string lookup, string de, string en, string es, string et, string fi, string fr, string it, string lt, string lv, string ru, string sv)
        {
            // This is the same lazy creation as in the two-text overload; whichever Add runs first
            // in BuildTranslations creates the table.
            if (translations == null)
            {
                translations = new Hashtable();
            }

            // Estonian and English are written first, then the other codes in parameter order. The
            // order of the writes does not change the result, because each language goes to its
            // own key.
            string tmpLookup = "et_" + lookup;
            if (translations.ContainsKey(tmpLookup))
            {
                translations[tmpLookup] = et;
            }
            else
            {
                translations.Add(tmpLookup, et);
            }

            // For Add("yes","Ja","Yes",...), this stores "en_yes" = "Yes".
            tmpLookup = "en_" + lookup;
            if (translations.ContainsKey(tmpLookup))
            {
                translations[tmpLookup] = en;
            }
            else
            {
                translations.Add(tmpLookup, en);
            }

            // Each block from here repeats the same overwrite-or-insert step for one more code.
            // Adding a language means adding a parameter, a block, and an argument in every
            // eleven-text call.
            tmpLookup = "de_" + lookup;
            if (translations.ContainsKey(tmpLookup))
            {
                translations[tmpLookup] = de;
            }
            else
            {
                translations.Add(tmpLookup, de);
            }

            tmpLookup = "es_" + lookup;
            if (translations.ContainsKey(tmpLookup))
            {
                translations[tmpLookup] = es;
            }
            else
            {
                translations.Add(tmpLookup, es);
            }

            tmpLookup = "fi_" + lookup;
            if (translations.ContainsKey(tmpLookup))
            {
                translations[tmpLookup] = fi;
            }
            else
            {
                translations.Add(tmpLookup, fi);
            }

            tmpLookup = "fr_" + lookup;
            if (translations.ContainsKey(tmpLookup))
            {
                translations[tmpLookup] = fr;
            }
            else
            {
                translations.Add(tmpLookup, fr);
            }

            tmpLookup = "it_" + lookup;
            if (translations.ContainsKey(tmpLookup))
            {
                translations[tmpLookup] = it;
            }
            else
            {
                translations.Add(tmpLookup, it);
            }

            tmpLookup = "lt_" + lookup;
            if (translations.ContainsKey(tmpLookup))
            {
                translations[tmpLookup] = lt;
            }
            else
            {
                translations.Add(tmpLookup, lt);
            }

            tmpLookup = "lv_" + lookup;
            if (translations.ContainsKey(tmpLookup))
            {
                translations[tmpLookup] = lv;
            }
            else
            {
                translations.Add(tmpLookup, lv);
            }

            tmpLookup = "ru_" + lookup;
            if (translations.ContainsKey(tmpLookup))
            {
                translations[tmpLookup] = ru;
            }
            else
            {
                translations.Add(tmpLookup, ru);
            }

            // Swedish is the last parameter, so its text is always the last argument of an
            // eleven-text call.
            tmpLookup = "sv_" + lookup;
            if (translations.ContainsKey(tmpLookup))
            {
                translations[tmpLookup] = sv;
            }
            else
            {
                translations.Add(tmpLookup, sv);
            }

        }

      /// <summary>
      /// Reads BLService.lang on every call, so changing that value switches later lookups to the
      /// new language without rebuilding the table.
      /// </summary>
      public static string MSG(string lookup)
      {
          return MSG(lookup, BLService.lang);
      }

      /// <summary>
      /// lang is not validated. A null lang makes the first key "_" + lookup, which this class
      /// never adds, so the English text is returned. A null lookup gives keys ending in "_" and
      /// the text "missing: &lt;lang&gt;_".
      /// </summary>
      public static string MSG(string lookup,string lang)
      {
          // The table is built on first use. If ReplaceOrAdd runs before any MSG call, the table
          // is already non-null, so BuildTranslations is never called and only the replaced
          // entries exist.
          if (translations == null)
          {
              // After this call the table holds all built-in keys. It runs only while translations
              // is null, so later calls never rebuild it.
              BuildTranslations();
          }

          // Keys are built as lang + "_" + lookup. The lookup is case sensitive, so "Cancel" and
          // "Canceled" are separate keys, and a lookup containing a space, such as "invite_request
          // cancelled", must be passed exactly as written.
          // A language without the key gets the English text; keys registered with only the
          // Estonian and English overload give English for every other language.
          object o = translations[lang + "_" + lookup] ?? translations["en_" + lookup];
          // o is null only when neither the requested language nor English has an entry, or when
          // both entries hold null.
          if (o != null)
          {
              // Entries added by this class are strings, so ToString returns the text itself.
              return o.ToString();
          }
          // An unknown key returns "missing: <lang>_<lookup>" instead of null or an exception, so
          // the text shows up visibly on screen.
          return "missing: " + lang + "_" + lookup;
        }

      public static byte[] iMSG(string lookup)
      { 
		    byte[] bytes = Encoding.GetEncoding ("utf-16").GetBytes ("ü ");
        return bytes;
      }

        /// <summary>
        /// Builds "&lt;n&gt; &lt;unit&gt; &lt;timeleft&gt;" from a remaining span. The unit and
        /// suffix keys (daysleft, dayleft, hoursleft, hourleft, minutesleft, lessthanminute,
        /// timeleft, expired) are not added in BuildTranslations, so they have to come through
        /// ReplaceOrAdd or they appear as "missing: ...".
        /// </summary>
        public static string MakeTimeLeftString(TimeSpan ts)
        {
            // Every branch below assigns result, so this initial empty value is never what the
            // method returns.
            string result = "";
            // A zero or negative span counts as expired. Any positive span, even one second, goes
            // into the branches below.
            if (ts.TotalMinutes > 0)
            {
                // The comparisons are strict and the count is truncated. 2.5 days gives "2
                // daysleft", but exactly 2.0 days falls to the next branch and gives "2 dayleft".
                // A span of 1 day gives "24 hoursleft".
                if (ts.TotalDays > 2)
                {
                    // For 3 days and 5 hours, TotalDays is about 3.2 and the cast truncates it to
                    // 3, giving "3 " + MSG("daysleft") + " " + MSG("timeleft").
                    result = ((int)ts.TotalDays).ToString() + " " + MSG("daysleft") + " " + MSG("timeleft");
                }
                else if (ts.TotalDays > 1)
                {
                    // This branch covers more than 1 and up to 2 days, so the count is 1 or 2. For
                    // example, 36 hours gives TotalDays 1.5 and the text "1 dayleft ...".
                    result = ((int)ts.TotalDays).ToString() + " " + MSG("dayleft") + " " + MSG("timeleft");
                }
                else if (ts.TotalHours > 2)
                {
                    // Reached for spans of at most one day. For example, 23.9 hours gives "23
                    // hoursleft ...", while exactly 2 hours fails the strict test and moves on.
                    result = ((int)ts.TotalHours).ToString() + " " + MSG("hoursleft") + " " + MSG("timeleft");
                }
                else if (ts.TotalHours > 1)
                {
                    // Covers hours in (1, 2]. For example, 90 minutes gives "1 hourleft ..." and
                    // exactly 2 hours gives "2 hourleft ...".
                    result = ((int)ts.TotalHours).ToString() + " " + MSG("hourleft") + " " + MSG("timeleft");
                }
                else if (ts.TotalMinutes > 2)
                {
                    // Reached for spans of at most one hour. For example, 45.7 minutes gives "45
                    // minutesleft ...".
                    result = ((int)ts.TotalMinutes).ToString() + " " + MSG("minutesleft") + " " + MSG("timeleft");
                }
                else
                {
                    // Any positive span of 2 minutes or less lands here, for example 90 seconds or
                    // exactly 2 minutes.
                    result = MSG("lessthanminute") + " " + MSG("timeleft");
                }
            }
            else
            {
                // Also reached for a negative span, for example a deadline that passed an hour
                // ago.
                result = MSG("expired");
            }

            return result;
        }

        /// <summary>
        /// Builds "&lt;n&gt; &lt;unit&gt; &lt;timeago&gt;" from an elapsed span. It reuses the
        /// "...left" unit keys with the "timeago" suffix. A zero or negative span gives "justnow".
        /// </summary>
        public static string MakeTimeAgoString(TimeSpan ts)
        {
            string result = "";
            // This is the same strict positive-minutes test as in MakeTimeLeftString, so a
            // negative span, such as a time stamp later than now, gives "justnow".
            if (ts.TotalMinutes > 0)
            {
                // Years, months and weeks use a fixed 365, 30 and 7 days. For example, 400 days
                // gives "1 yearleft", 800 days gives "2 yearsleft", 45 days gives "1 monthleft",
                // 10 days gives "1 weekleft" and 14 days gives "2 weeksleft".
                if ( (int)(ts.TotalDays / 365) > 1)
                {
                    // 730 days gives (int)2 and the "yearsleft" unit. The division is truncated
                    // before the > 1 test, so 729 days gives 1 and goes to the next branch.
                    result = ((int)(ts.TotalDays / 365)).ToString() + " " + MSG("yearsleft") + " " + MSG("timeago");
                }
                else if ((int)(ts.TotalDays / 365) == 1)
                {
                    result = ((int)(ts.TotalDays / 365)).ToString() + " " + MSG("yearleft") + " " + MSG("timeago");
                }
                else if ((int)(ts.TotalDays / 30) > 1)
                {
                    // Reached for spans under 365 days. For example, 364 days gives (int)(364 /
                    // 30) = 12, and so "12 monthsleft ...", while 60 days gives 2.
                    result = ((int)(ts.TotalDays / 30)).ToString() + " " + MSG("monthsleft") + " " + MSG("timeago");
                }
                else if ((int)(ts.TotalDays / 30) == 1)
                {
                    // Spans from 30 to just under 60 days give a count of 1 month.
                    result = ((int)(ts.TotalDays / 30)).ToString() + " " + MSG("monthleft") + " " + MSG("timeago");
                }
                else if ((int)(ts.TotalDays / 7) > 1)
                {
                    // Reached for spans under 30 days. From 14 to just under 30 days the count is
                    // 2, 3 or 4; for example, 28 days gives "4 weeksleft ...".
                    result = ((int)(ts.TotalDays / 7)).ToString() + " " + MSG("weeksleft") + " " + MSG("timeago");
                }
                else if ((int)(ts.TotalDays / 7) == 1)
                {
                    // Spans from 7 to just under 14 days give "1 weekleft ...", so the day
                    // branches below only see spans shorter than 7 days.
                    result = ((int)(ts.TotalDays / 7)).ToString() + " " + MSG("weekleft") + " " + MSG("timeago");
                }
                else if (ts.TotalDays > 2)
                {
                    // Covers more than 2 and less than 7 days. For example, 5.5 days gives "5
                    // daysleft ...".
                    result = ((int)ts.TotalDays).ToString() + " " + MSG("daysleft") + " " + MSG("timeago");
                }
                else if (ts.TotalDays > 1)
                {
                    // Covers days in (1, 2], giving a count of 1 or 2 with the singular "dayleft"
                    // unit, as in MakeTimeLeftString.
                    result = ((int)ts.TotalDays).ToString() + " " + MSG("dayleft") + " " + MSG("timeago");
                }
                else if (ts.TotalHours > 2)
                {
                    result = ((int)ts.TotalHours).ToString() + " " + MSG("hoursleft") + " " + MSG("timeago");
                }
                else if (ts.TotalHours > 1)
                {
                    result = ((int)ts.TotalHours).ToString() + " " + MSG("hourleft") + " " + MSG("timeago");
                }
                else if (ts.TotalMinutes > 2)
                {
                    // Covers spans of at most one hour. For example, 59.5 minutes gives "59
                    // minutesleft ...".
                    result = ((int)ts.TotalMinutes).ToString() + " " + MSG("minutesleft") + " " + MSG("timeago");
                }
                else
                {
                    // Covers spans of 2 minutes or less, down to any positive fraction of a
                    // minute.
                    result = MSG("lessthanminute") + " " + MSG("timeago");
                }
            }
            else
            {
                result = MSG("justnow");
            }

            return result;
        }

        /// <summary>
        /// The server sends UTC wall-clock text in exactly "yyyy-MM-dd HH:mm:ss". Any other shape,
        /// including null, makes ParseExact throw. InvariantCulture keeps parsing independent of
        /// the device locale.
        /// </summary>
        public static DateTime ParseServerTime(string serverTime)
        {
            // A value in ISO form with a "T" between the date and the time does not match this
            // format, so ParseExact throws FormatException.
            DateTime tmp = DateTime.ParseExact(serverTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            // SpecifyKind only marks the parsed value as UTC without shifting it, and ToLocalTime
            // then applies the device offset. For example, "2000-01-01 10:00:00" shown on a device
            // at UTC+2 becomes 12:00 local time.
            return DateTime.SpecifyKind(tmp, DateTimeKind.Utc).ToLocalTime();
        }

        /// <summary>
        /// Parses a date-only "yyyy-MM-dd" as midnight UTC and converts it to local time. West of
        /// UTC the result falls on the previous calendar day, for example 19:00 of the day before
        /// at UTC-5.
        /// </summary>
        public static DateTime ParseServerDate(string serverDate)
        {
            // Only the date part is accepted. A string that also carries a time, such as
            // "2000-01-01 10:00:00", does not match and throws FormatException.
            DateTime tmp = DateTime.ParseExact(serverDate, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            return DateTime.SpecifyKind(tmp, DateTimeKind.Utc).ToLocalTime();
        }

        /// <summary>
        /// Maps a two-letter code to a display name, building the table lazily on first call. Most
        /// names are in English, but "et" maps to "Eesti". Some entries use older codes, such as
        /// "in", "iw" and "ji".
        /// </summary>
        public static string GetLanguageNameByCode(string code)
        {
            // LanguageNames is assigned before it is filled, so if any Add below threw, later
            // calls would see a non-null, partial table and never refill it. Each code must appear
            // only once, because Hashtable.Add throws on a duplicate key.
            if (LanguageNames == null)
            {
                LanguageNames = new Hashtable();
                LanguageNames.Add("aa", "Afar");
                LanguageNames.Add("ab", "Abkhazian");
                LanguageNames.Add("af", "Afrikaans");
                LanguageNames.Add("am", "Amharic");
                LanguageNames.Add("ar", "Arabic");
                LanguageNames.Add("as", "Assamese");
                LanguageNames.Add("ay", "Aymara");
                LanguageNames.Add("az", "Azerbaijani");
                LanguageNames.Add("ba", "Bashkir");
                LanguageNames.Add("be", "Byelorussian");
                LanguageNames.Add("bg", "Bulgarian");
                LanguageNames.Add("bh", "Bihari");
                LanguageNames.Add("bi", "Bislama");
                LanguageNames.Add("bn", "Bengali");
                LanguageNames.Add("bo", "Tibetan");
                LanguageNames.Add("br", "Breton");
                LanguageNames.Add("ca", "Catalan");
                LanguageNames.Add("co", "Corsican");
                LanguageNames.Add("cs", "Czech");
                LanguageNames.Add("cy", "Welsh");
                LanguageNames.Add("da", "Danish");
                LanguageNames.Add("de", "German"); 
                LanguageNames.Add("dz", "Bhutani");
                LanguageNames.Add("el", "Greek");
                // Each of the eleven codes written by the Add overloads (de, en, es, et, fi, fr,
                // it, lt, lv, ru, sv) has an entry in this table.
                LanguageNames.Add("en", "English");
                LanguageNames.Add("eo", "Esperanto");
                LanguageNames.Add("es", "Spanish");
                LanguageNames.Add("et", "Eesti");
                LanguageNames.Add("eu", "Basque");
                LanguageNames.Add("fa", "Persian");
                LanguageNames.Add("fi", "Finnish");
                LanguageNames.Add("fj", "Fiji");
                LanguageNames.Add("fo", "Faeroese");
                LanguageNames.Add("fr", "French");
                LanguageNames.Add("fy", "Frisian");
                LanguageNames.Add("ga", "Irish");
                LanguageNames.Add("gd", "Scots");
                LanguageNames.Add("gl", "Galician");
                LanguageNames.Add("gn", "Guarani");
                LanguageNames.Add("gu", "Gujarati");
                LanguageNames.Add("ha", "Hausa");
                LanguageNames.Add("hi", "Hindi");
                LanguageNames.Add("hr", "Croatian");
                LanguageNames.Add("hu", "Hungarian");
                LanguageNames.Add("hy", "Armenian");
                LanguageNames.Add("ia", "Interlingua");
                LanguageNames.Add("ie", "Interlingue");
                LanguageNames.Add("ik", "Inupiak");
                // There are no "id", "he" or "yi" keys, so only the codes in, iw and ji find
                // Indonesian, Hebrew and Yiddish.
                LanguageNames.Add("in", "Indonesian");
                LanguageNames.Add("is", "Icelandic");
                LanguageNames.Add("it", "Italian");
                LanguageNames.Add("iw", "Hebrew");
                LanguageNames.Add("ja", "Japanese");
                LanguageNames.Add("ji", "Yiddish");
                LanguageNames.Add("jw", "Javanese");
                LanguageNames.Add("ka", "Georgian");
                LanguageNames.Add("kk", "Kazakh");
                LanguageNames.Add("kl", "Greenlandic");
                LanguageNames.Add("km", "Cambodian");
                LanguageNames.Add("kn", "Kannada");
                LanguageNames.Add("ko", "Korean");
                LanguageNames.Add("ks", "Kashmiri");
                LanguageNames.Add("ku", "Kurdish");
                LanguageNames.Add("ky", "Kirghiz");
                LanguageNames.Add("la", "Latin");
                LanguageNames.Add("ln", "Lingala");
                LanguageNames.Add("lo", "Laothian");
                LanguageNames.Add("lt", "Lithuanian");
                LanguageNames.Add("lv", "Latvian");
                LanguageNames.Add("mg", "Malagasy");
                LanguageNames.Add("mi", "Maori");
                LanguageNames.Add("mk", "Macedonian");
                LanguageNames.Add("ml", "Malayalam");
                LanguageNames.Add("mn", "Mongolian");
                LanguageNames.Add("mo", "Moldavian");
                LanguageNames.Add("mr", "Marathi");
                LanguageNames.Add("ms", "Malay");
                LanguageNames.Add("mt", "Maltese");
                LanguageNames.Add("my", "Burmese");
                LanguageNames.Add("na", "Nauru");
                LanguageNames.Add("ne", "Nepali");
                LanguageNames.Add("nl", "Dutch");
                LanguageNames.Add("no", "Norwegian");
                LanguageNames.Add("oc", "Occitan");
                LanguageNames.Add("om", "Oromo");
                LanguageNames.Add("or", "Oriya");
                LanguageNames.Add("pa", "Punjabi");
                LanguageNames.Add("pl", "Polish");
                LanguageNames.Add("ps", "Pashto");
                LanguageNames.Add("pt", "Portuguese");
                LanguageNames.Add("qu", "Quechua");
                LanguageNames.Add("rm", "Rhaeto-Romance");
                LanguageNames.Add("rn", "Kirundi");
                LanguageNames.Add("ro", "Romanian");
                LanguageNames.Add("ru", "Russian");
                LanguageNames.Add("rw", "Kinyarwanda");
                LanguageNames.Add("sa", "Sanskrit");
                LanguageNames.Add("sd", "Sindhi");
                LanguageNames.Add("sg", "Sangro");
                LanguageNames.Add("sh", "Serbo-Croatian");
                LanguageNames.Add("si", "Singhalese");
                LanguageNames.Add("sk", "Slovak");
                LanguageNames.Add("sl", "Slovenian");
                LanguageNames.Add("sm", "Samoan");
                LanguageNames.Add("sn", "Shona");
                LanguageNames.Add("so", "Somali");
                LanguageNames.Add("sq", "Albanian");
                LanguageNames.Add("sr", "Serbian");
                LanguageNames.Add("ss", "Siswati");
                LanguageNames.Add("st", "Sesotho");
                LanguageNames.Add("su", "Sundanese");
                LanguageNames.Add("sv", "Swedish");
                LanguageNames.Add("sw", "Swahili");
                LanguageNames.Add("ta", "Tamil");
                LanguageNames.Add("te", "Tegulu");
                LanguageNames.Add("tg", "Tajik");
                LanguageNames.Add("th", "Thai");
                LanguageNames.Add("ti", "Tigrinya");
                LanguageNames.Add("tk", "Turkmen");
                LanguageNames.Add("tl", "Tagalog");
                LanguageNames.Add("tn", "Setswana");
                LanguageNames.Add("to", "Tonga");
                LanguageNames.Add("tr", "Turkish");
                LanguageNames.Add("ts", "Tsonga");
                LanguageNames.Add("tt", "Tatar");
                LanguageNames.Add("tw", "Twi");
                LanguageNames.Add("uk", "Ukrainian");
                LanguageNames.Add("ur", "Urdu");
                LanguageNames.Add("uz", "Uzbek");
                LanguageNames.Add("vi", "Vietnamese");
                LanguageNames.Add("vo", "Volapuk");
                LanguageNames.Add("wo", "Wolof");
                LanguageNames.Add("xh", "Xhosa");
                LanguageNames.Add("yo", "Yoruba");
                // Only bare two-letter codes are keys. Region forms such as "zh-TW" or "pt-BR" are
                // not found and fall into the null case below.
                LanguageNames.Add("zh", "Chinese");
                LanguageNames.Add("zu", "Zulu");
            }

            // The code must be one of the keys above. For any other code, including an uppercase
            // one, the indexer returns null and ToString throws a NullReferenceException.
            return LanguageNames[code].ToString();
        }



    }
}
