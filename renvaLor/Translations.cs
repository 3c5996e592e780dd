/*
 * Keeps every interface text in one static Hashtable keyed by language code and lookup name, fills
 * it from rows of per-language texts, and reads it back with English as the fallback.
 * BuildTranslations writes each row through one of the Add overloads, and C# picks the overload
 * from how many texts the row has. MSG runs that build the first time it finds the table null, and
 * ReplaceOrAdd patches single entries, so it has to run after the build. MakeTimeLeftString and
 * MakeTimeAgoString build TimeSpan phrases from unit and suffix texts fetched through MSG.
 * ParseServerTime and ParseServerDate turn fixed-format UTC strings into local DateTime values,
 * and GetLanguageNameByCode answers from a second static table that it fills on its first call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace renvaLor
{
	/// <summary>
	/// Static holder for all interface text. Every string lives in one Hashtable under a key made
	/// of language code, underscore and lookup name, e.g. "en_delete_photo" or "et_timeleft".
	/// BuildTranslations fills the table, MSG reads it and builds it on first use, and ReplaceOrAdd
	/// patches single entries. There is no instance state; everything is reached through static
	/// members.
	/// </summary>
	public class Translations
	{
		
		/// <summary>
		/// Null until the first Add, ReplaceOrAdd or BuildTranslations call. Keys are always code,
		/// underscore, lookup name, and values are always strings. MSG treats a null table as "not
		/// built yet", so whatever creates the table first decides whether MSG ever runs the build.
		/// </summary>
		public static Hashtable translations;
		/// <summary>
		/// Stays 0 until BuildTranslations runs. Each build assigns the same constant, so the field
		/// does not count rebuilds and says nothing about what ReplaceOrAdd has patched.
		/// </summary>
		public static int Version;
		
		/// <summary>
		/// Null until BuildTranslations has run.
		/// </summary>
		public static List<string> Languages;
		/// <summary>
		/// Null until the first GetLanguageNameByCode call.
		/// </summary>
		public static Hashtable LanguageNames;
		
		/// <summary>
		/// Running this again is harmless for the content. Each Add overwrites the key it writes,
		/// so no duplicate-key exception occurs, and every key ends up holding the text of the last
		/// row that names it. A rerun does reset any text patched through ReplaceOrAdd for a lookup
		/// defined here, so such patches have to come after the build. Keys created only by
		/// ReplaceOrAdd survive, because the table is never cleared.
		/// </summary>
		public static void BuildTranslations()
		{
			// Assigned at the start of every build. A table created only through ReplaceOrAdd
			// therefore leaves Version at 0 and Languages null, even though MSG then treats the
			// table as built.
			Version = 386;
			// A new list on every call, so repeated builds do not append the codes twice. Code
			// holding the previous list keeps that older object.
			Languages = new List<string>();

			// These four codes are the ones filled by both the four-text rows and the eleven-text
			// rows. Each of them therefore has a text for every lookup except the legal text,
			// which only et and en have. The table also holds de, es, fr, it, lt, lv and sv
			// entries from the eleven-text rows, although those codes are not listed here.
			Languages.Add("en");
			// The list order is en, et, fi, ru. That matches neither the et, en, fi, ru order of
			// the four-text rows nor the alphabetical order of the eleven-text rows, so an index
			// into Languages is not a text position in any row.
			Languages.Add("et");
			// Listing fi is backed by the rows: fi takes the fifth text of every eleven-text row
			// and the third text of every four-text row. Only the two-text legal row gives it
			// nothing.
			Languages.Add("fi");
			// ru comes from the tenth text of an eleven-text row and the fourth text of a
			// four-text row. A row that is rewritten from one shape to the other has to move its
			// Russian text as well.
			Languages.Add("ru");

			// Eleven-text rows give the texts in alphabetical code order: de, en, es, et, fi, fr,
			// it, lt, lv, ru, sv. Here "Gerai" lands under lt and "Labi!" under lv. The number of
			// texts selects the overload. A row with two, three or four texts still compiles, but
			// against a shorter overload with a different order and fewer languages. Any other
			// count does not compile.
			Add ("OK","OK","OK","OK","OK","OK","OK","OK","Gerai","Labi!","OK","OK");
			// Lookup names are case-sensitive Hashtable keys, so this row answers only to
			// "Cancel". A call with "cancel" finds neither the language key nor an English key of
			// that spelling, and returns the marker text starting with "missing: ".
			Add ("Cancel","Abbrechen","Cancel","Cancelar","Katkesta","Peruuta","Annuler","Cancellare","Atšaukti","Atcelt","Отменить","Avbryt");
			// All eleven texts are upper-case. MSG hands back the stored string without changing
			// its case, so a screen that needs another case needs its own row.
			Add ("save","SPEICHERN","SAVE","GUARDAR","SALVESTA","TALLENNA","GARDER","SALVARE","IŠSAUGOTI","SAGLABĀT","СОХРАНИТЬ","SPARA");
			// Some languages share wording with carousel_commentpost (de SENDEN, et SAADA, fi
			// LÄHETÄ) and others do not (en SEND against POST). The two keys can't be merged
			// without changing what some languages show.
			Add ("send","SENDEN","SEND","ENVIAR","SAADA","LÄHETÄ","ENVOYER","INVIARE","SIŲSTI","NOSŪTĪT","ОТПРАВИТЬ","SÄND");
			// Every one of the eleven texts is non-empty, so for any of the eleven codes MSG
			// answers from that code's own key and does not use the English fallback.
			Add ("confirm","Bestätigen","Confirm","Confirmar","Kinnita","Vahvista","Confirmer","Confermare","Patvirtinti","Apstiprināt","Подтвердить","Bekräfta");
			// Kept apart from account_agree. For en this row holds "Accept" while that one holds
			// "I Agree", so rewording one button leaves the other unchanged.
			Add ("accept","Zustimmen","Accept","Aceptar","Kinnitan","Hyväksy","Accepter","Accettare","Sutinku","Pieņemt","Принимаю","Acceptera");
			// The et text "Keeldun" is also the et text of account_disagree. The two keys are
			// stored separately, so changing one through ReplaceOrAdd does not change the other.
			Add ("decline","Ablehnen","Decline","Denegar","Keeldun","Hylkää","Refuser","Rifiutare","Nesutinku","Noraidīt","Отклонить","Avböj");
			
			
			// Delete and report each have their own yes and no keys even where the texts are the
			// same, so one dialog's wording can change without touching the other.
			Add ("delete_photo","Foto löschen?","Delete the photo?","¿Quieres borrar la foto?","Kustutad foto?","Poista kuva?","Éliminer cette photo?","Vuoi cancellare la foto?","Trinti nuotrauką?","Dzēst fotogrāfiju?","Удалить фотографию?","Radera fotot?");
			// The texts match report_yes text for text, including es "Sí" against it "Si". A
			// ReplaceOrAdd on delete_yes leaves report_yes holding what the build wrote.
			Add ("delete_yes","Ja","Yes","Sí","Jah","Kyllä","Oui","Si","Taip","Jā","Да","Ja");
			// The es and it texts are "No", the same word as English. They are still stored under
			// es_ and it_, so MSG returns them from those keys directly and does not use the
			// English fallback.
			Add ("delete_no","Nein","No","No","Ei","Ei","Non","No","Ne","Nē","Нет","Nej");
			Add ("report_photo","Als unangemessenes Foto melden?","Do you wish to report this as inappropriate photo?","¿Deseas indicar que esta foto no es apropiada?","Teatan, et foto ei vasta reeglitele või on ebasobiva sisuga?","Haluatko ilmoittaa, että tämä on sopimatto kuva?","Voulez vous notifier que cette photo est impropre?","Vuoi segnalare questa foto come inadatta?","Ar norite pranešti apie šią nuotrauką kaip apie netinkamą?","Vai vēlaties paziņot par šo kā nepiemērotu fotogrāfiju?","Вы хотите, сообщить о фотографии, которая находится в несоответствии с правилами?","Vill du rapportera fotot som olämpligt?");
			Add ("report_yes","Ja","Yes","Sí","Jah","Kyllä","Oui","Si","Taip","Jā","Да","Ja");
			// Together with report_photo and report_yes this completes the three keys of the
			// report question. All three are eleven-text rows, so each of the eleven codes has its
			// own text for every part.
			Add ("report_no","Nein","No","No","Ei","Ei","Non","No","Ne","Nē","Нет","Nej");
			
			// The German text ends in the single ellipsis character "…" while the others end in
			// three full stops. Code that trims or compares trailing dots treats the German text
			// differently from the rest.
			Add ("pleasewait","Etwas Geduld…","One moment...","Un momento...","Palun kannatust...","Hetkinen...","Un moment...","Un attimo...","Minutėlę...","Vienu mirkli...","Один момент...","Ett ögonblick...");
			// Keys match as whole strings, so this key has no tie to pleasewait despite the shared
			// prefix. The et text holds an apostrophe, which needs no escaping inside a C#
			// double-quoted string.
			Add ("pleasewait_forfb","Warten auf Facebook...","Waiting for Facebook to respond...","Esperando a que responda Facebook...","Ootan vastust Facebook'ist...","Odotetaan Fesarin vastausta...","En attente que Facebook réponde...","Aspettando che Facebook risponda...","Laukiama atsakymo iš „Facebook“...","Gaidām Facebook atbildi...","Ожидание Facebook...","Väntar på att Facebook ska svara...");
			// Another lookup name with a capital first letter. MSG("connecting") misses this key,
			// because the Hashtable compares keys by exact characters.
			Add ("Connecting","Wird geladen…","Loading...","Cargando...","Käivitan...","Ladataan...","Chargement en cours...","Caricando...","Įkeliama...","Ielādē...","Загрузка...","Laddar...");
			// The Finnish text has a space before its dots and the others have none. MSG returns
			// each text exactly as written, so any spacing change has to be made in this row.
			Add ("opening_notification","Wettbewerbseröffnung…","Opening notification...","Abriendo la notificación...","Avan teate...","Avaa valittua ...","Ouvrant notification...","Aprendo la notificazione...","Atidaromas pranešimų...","Atver pieteikumu...","Открытие уведомлений...","Öppnar anmäld...");
			
			
			// A capitalised lookup name separate from invite_request_cancelled and fb_cancelled.
			// Each of those keys has its own texts, so changing one cancel message leaves the
			// others as they are.
			Add ("Canceled","Abgebrochen","Canceled","Cancelado","Katkestatud","Peruutettu","Annulé","Cancellato","Atšaukta","Atcelts","Отменено","Avbruten");
			// Only the en and et texts ask the user to try again; the other nine end after the
			// error itself. The longer server-connection message is cannot_connect_server, a
			// four-text row that exists in et, en, fi and ru only.
			Add ("connection_error","Verbindungsfehler!","Connection error, please try again!","¡Error de conexión!","Ühenduse viga, palun proovi uuesti!","Yhteyden virhe!","Échec de la connexion!","Errore nella connessione!","Ryšio klaida!","Savienojuma kļūda!","Ошибка соединения!","Anslutningsfel!");
			// Separate from account_navbar, which holds upper-case forms of the same word. The two
			// keys are stored and patched independently.
			Add ("back","Zurück","Back","Volver","Tagasi","Takaisin","Tourner","Tornare","Atgal","Atpakaļ","Назад","Tillbaka");
			// This row and splashTitle2 are the two halves of one sentence, and each language
			// splits it at its own point. Changing one half of a language means checking the other
			// half of that language too.
			Add ("splashTitle1","NIMM AN GLOBALEN UND LOKALEN", "PARTICIPATE IN GLOBAL AND LOCAL","¡PARTICIPA EN CONCURSOS DE FOTOGRAFÍA","OSALE KOHALIKEL JA GLOBAALSETEL","OSALLISTU KANSAINVÄLISIIN JA PAIKALLISIN","PRENDEZ PART DANS CONCOURS PHOTO","PARTECIPA IN CONCORSI DI FOTOGRAFIA","DALYVAUKITE PASAULINIUOSE IR VIETINIUOSE","PIEDALIETIES GLOBĀLOS UN LOKĀLOS","УЧАСТВОВАТЬ В ГЛОБАЛЬНЫХ И МЕСТНЫХ","DELTA GLOBALT OCH LOKALT");
			// The Finnish half ends in a space with no "!", while every other language ends in
			// "!". Trimming the texts therefore changes only the Finnish half.
			Add ("splashTitle2","FOTOWETTBEWERBEN TEIL, GEWINNE PREISE!","PHOTO CONTESTS, WIN REAL PRIZES!","LOCALES E INTERNACIONALES Y GANA PREMIOS DE VERDAD!","FOTOKONKURSSIDEL NING VÕIDA AUHINDU!","KILPAILUIHIN JA VOITA AITOJA PALKINTOJA ","INTERNATIONAUX ET LOCAUX, GAGNEZ DES VRAIES PRIX!","INTERNAZIONALI E LOCALI E VINCE PREMI REALI!","NUOTRAUKŲ KONKURSUOSE BEI LAIMĖKITE PRIZŲ!","FOTOKONKURSOS, IEGŪSTIET REĀLAS BALVAS!","ФОТОКОНКУРСАХ И ВЫИГРАТЬ РЕАЛЬНЫЕ ПРИЗЫ!","I FOTOTÄVLINGAR, VINN FINA PRISER!");
			// Upper-case in all eleven languages, while splash_forgot below is in sentence case.
			// MSG keeps whichever case is stored.
			Add ("splash_login","ANMELDEN","LOG IN","INICIAR SESIÓN","LOGI SISSE","KIRJAUDU SISÄÄN","CONNECTER","ACCEDERE","PRISIJUNGTI","PIESAKIETIES","ВХОД","LOGGA IN");
			// Every text is a question ending in "?". No text has a format slot, so it is used as
			// it stands.
			Add ("splash_forgot","Daten vergessen?","Forgot records?","¿Olvidaste los registros?","Unustasid andmed?","Unohditko tiedot?","Avez vous oublié les archives?","Hai dimenticato i registri?","Pamiršote duomenis?","Piemirsās dati?","Забыли записи?","Glömt uppgifterna?");
			Add ("splash_signup","REGISTRIEREN","SIGN UP","REGISTRARSE","LOO KONTO","LIITY","S'INSCRIRE","ISCRIVERSI","REGISTRUOTIS","PIERAKSTIETIES","РЕГИСТРАЦИЯ","REGISTRERA DIG");
			// The Lithuanian text wraps the service name in „“ quotation marks. These are ordinary
			// characters inside the C# string and need no escaping, unlike the straight double
			// quote used in the invite rows.
			Add ("splash_fb","Via Facebook anmelden","Sign in with Facebook","Regístrate con Facebook","Logi sisse Facebook'iga","Kirjaudu sisään Fesarin kautta","S'inscrire avec Facebook","Iscriversi con Facebook","Prisijungti naudojant „Facebook“","Pierakstieties ar Facebook kontu","Войти с Facebook","Logga in med Facebook");
			// The et text holds "kasutus- tingimustega" with a hyphen and a space, and the it text
			// holds a double space. MSG does not normalise whitespace, so both reach the screen as
			// stored.
			Add ("splash_terms","Durch Registrierung stimme ich den Nutzungsbedingungen zu!","By signing up I accept the Terms of Service!","Al registrarme, acepto las Condiciones de servicio.","Nõustun kasutus- tingimustega!","Rekisteröitymällä hyväksyn yleiset käyttöehdot!","Avec l'inscription j'accepte les Conditions d'utilisation!","Iscrivendomi accetto le  Condizioni di Servizio.","Registruodamasis (-i) sutinku su paslaugų teikimo sąlygomis!","Pierakstoties es piekrītu Pakalpojumu noteikumiem!","Зарегистрировавшись я соглашаюсь с Условиями!","Genom att registrera mig accepterar jag användarvillkoren!");
			
			
			// German uses the ellipsis character here and in release_to_refresh, but three full
			// stops in tap_to_refresh. The Russian text has a space before its ellipsis character.
			Add ("pull_to_refresh","Zum Aktualisieren herunterscrollen…","Pull down to refresh...","Tira hacia abajo para actualizar...","Värskendamiseks vea allapoole...","Vetää alas päivittääksesi...","Baisser pour rafraîchir...","Tira giù per aggiornare...","Atnaujinkite traukdami žemyn...","Novelciet lejup, lai atsvaidzinātu...","Потяните вниз чтобы обновить …","Dra ner för att uppdatera...");
			// One of three separate refresh keys. MSG has no notion of a group, so each of the
			// three is fetched and patched by its own name.
			Add ("release_to_refresh","Jetzt loslassen…","Release now...","Suelta ahora...","Lase nüüd lahti...","Vapauta nyt...","Relâcher...","Rilascia adesso...","Dabar atleiskite...","Tagad atlaidiet...","Отпустите сейчас...","Släpp nu...");
			// The Finnish text ends with a space and the ellipsis character, while the Russian
			// text ends in three full stops. Each stays exactly as stored.
			Add ("tap_to_refresh","Zum Aktualisieren drücken...","Tap to refresh...","Toca para actualizar...","Toksa värskendamiseks...","Kosketa päivittääksesi …","Touchez pour rafraîchir...","Tocca per aggiornare...","Bakstelėkite ir atnaujinkite...","Pieskarieties, lai atsvaidzinātu...","Нажмите чтобы обновить...","Tryck för att uppdatera...");
			
			// The de text ends in "…" and the fi text in " …" with a space; the other nine use
			// three full stops. The menu_ prefix is part of the key only and groups nothing in the
			// table.
			Add ("menu_search","Suchen…","Search...","Buscar...","Otsi...","Hae …","Chercher...","Cercando...","Ieškoti...","Meklēt...","Поиск...","Sök...");
			// Most languages differ from feed_title only in case, for example de
			// "Aktivitäten-Feed" against "AKTIVITÄTEN-FEED". es stores "Actividad" in both rows,
			// and the two keys are patched separately.
			Add ("menu_feeds","Aktivitäten-Feed","Activity Feed","Actividad","Vaata uudiseid","Tapahtumasyöte","Activité","Attività","Veiklos srautas","Aktivitāšu plūsma","Последние события","Se nyheter");
			// The contests key further down holds the upper-case forms of this word. A change to
			// the menu text does not reach that key.
			Add ("menu_contests","Wettbewerbe","Contests","Concursos","Konkursid","Kilpailut","Concours","Concorsi","Konkursai","Konkursi","Конкурсы","Tävlingar");
			// profile_title holds a different, upper-case heading. The menu entry and the heading
			// are independent keys.
			Add ("menu_profile","Mein Profil","My Profile","Mi perfil","Minu profiil","Minun profiili","Mon profil","Il mio profilo","Mano profilis","Mans profils","Мой профиль","Min profil");
			// Each of the eleven codes has its own text, so signing out reads in every listed
			// language without falling back to English.
			Add ("menu_signout","Abmelden","Sign Out","Salir","Logi välja","Kirjaudu ulos","Déconnecter","Uscire","Atsijungti","Atteikties","Выход","Logga ut");
			// The upper-case heading is settings_title, a separate key whose fr and ru texts carry
			// trailing spaces that this row does not have.
			Add ("menu_settings","Einstellungen","Settings","Ajustes","Seaded","Asetukset","Paramètres","Impostazioni","Nustatymai","Iestatījumi","Настройки","Inställningar");
			// Every one of the eleven texts ends in "!", and es also opens with "¡". The heading
			// for the same screen is the separate key create_title.
			Add ("menu_createcontest","Erstelle einen Wettbewerb!","Create your contest!","¡Crea tu concurso!","Tee ise konkurss!","Luo oma kilpailu!","Créez votre concours!","Crea il tuo concorso!","Sukurkite savo konkursą!","Izveidojiet savu konkursu!","Создать свой конкурс!","Skapa din tävling!");
			
			// Several contests_ keys follow, each its own eleven-text row. MSG has no prefix
			// search, so a caller fetches every key of this group by its full name.
			Add ("contests_active","AKTIV","ACTIVE","ACTIVO","AKTIIVNE","AKTIIVINEN","ACTIF","ATTIVO","AKTYVŪS","AKTĪVIE","АКТИВНЫЕ","AKTIV");
			// details_ending holds the same de and en texts (ENDEND, ENDING) under a separate key.
			// The et text here has a lower-case õ inside an upper-case word, and MSG keeps it as
			// stored.
			Add ("contests_ending","ENDEND","ENDING","FINALIZANDO","LõPPEV","PÄÄTTYVÄ","FINISSANT","FINENDO","BAIGIASI","BEIDZAS","СКОРО ЗАКОНЧАТСЯ","SLUTAR");
			// contests_endedtext further down is a separate key with mostly the same texts. es
			// adds an S there (FINALIZADOS) and it reads FINITI against FINITO here.
			Add ("contests_ended","BEENDET","ENDED","FINALIZADO","LõPPENUD","PÄÄTTYNYT","FINIS","FINITO","PASIBAIGĘ","BEIGUŠIES","ЗАКОНЧИЛИСЬ","AVSLUTAD");
			// The Russian text ends in two spaces. MSG does not trim, so any width measured from
			// this text includes them.
			Add ("contests_newestfirst","NEUESTEN","LATEST","MÁS RECIENTE","UUED","VIIMEISIMMÄT","LES PLUS RÉCENTS","ULTIMI","NAUJAUSI","JAUNĀKIE","ПОСЛЕДНИЕ  ","SENASTE");
			// The fr and ru texts end in spaces. The it text is "Concorsi", in title case, while
			// the other ten are upper-case.
			Add ("contests","WETTBEWERBE","CONTESTS","CONCURSOS","KONKURSID","KILPAILUT","CONCOURS ","Concorsi","KONKURSAI","KONKURSI","КОНКУРСЫ  ","TÄVLINGAR");
			Add ("viewall","ALLE ANSEHEN","VIEW ALL","VER TODOS","VAATA KÕIKI","NÄYTÄ KAIKKI","VOIR TOUS","VEDERE TUTTI","PERŽIŪRĖTI VISKĄ","SKATĪT VISUS","ПОСМОТРЕТЬ ВСЕ","VISA ALLA");
			Add ("contests_featured","SPEZIELL","FEATURED","DESTACADOS","TÄHTSAD","SUOSITELTAVAT","SÉLECTIONNÉS","SPECIALI","TEMINIAI","PIEDĀVĀTIE","ВЫБОР РЕДАКЦИИ","PRESENTERAT");
			// The es and fr texts end in a space ("LOCALES ", "LOCAUX "). MSG returns the spaces
			// with the text.
			Add ("contests_local","LOKAL","LOCAL","LOCALES ","KOHALIK","PAIKALLISET","LOCAUX ","LOCALI","VIETINIAI","LOKĀLIE","МЕСТНЫЙ","LOKAL");
			// de, en and sv all store "GLOBAL". The fi and fr texts end in a trailing space.
			Add ("contests_global","GLOBAL","GLOBAL","INTERNACIONALES","GLOBAALNE","KANSAINVÄLISET ","INTERNATIONAUX ","INTERNAZIONALI","PASAULINIAI","GLOBĀLIE","ГЛОБАЛЬНЫЙ","GLOBAL");
			// lt and lv both store "VISI". They are still written under lt_ and lv_ by the
			// eleven-text overload, one key each.
			Add ("contests_all","ALLE","ALL","TODOS","KÕIK","KAIKKI","TOUS","TUTTI","VISI","VISI","ВСЕ","ALLA");
			Add ("contests_popular","POPULÄR","FAVORED","FAVORITOS","POPID","SUOSITUIMAT","PRÉFÉRÉS","FAVORITI","MĖGSTAMI","PRIVILIĢĒTIE","FAVORED","FAVORITER");
			// See contests_ended: most texts match it, but es and it differ by a plural ending and
			// ru reads ЗАКОНЧЕН here.
			Add ("contests_endedtext","BEENDET","ENDED","FINALIZADOS","LÕPPENUD","PÄÄTTYNYT","FINIS","FINITI","PASIBAIGĘ","BEIGUŠIES","ЗАКОНЧЕН","AVSLUTAD");
			// The first letter is lower-case in en, et, fi, lt, lv and sv and upper-case in de,
			// es, fr, it and ru. Any code that joins this text to a name gets that case as stored.
			Add ("contests_contestby","Organisator/in","contest by","Concurso por","korraldaja","kilpailun järjestäjä","Concours par","Concorso per","konkurso autorius","konkursu rīko","Организатор","anordnad av");
			
			
			Add ("photo_votebtn","ALS FAVORIT WÄHLEN","PICK AS FAVORITE","ELEGIR COMO FAVORITO","VALI LEMMIKUKS","VALITSE SUOSIKKINÄ","CHOISIR COMME PRÉFÉRÉ","SCEGLIERE COME FAVORITO","PASIRINKTI KAIP MĖGSTAMĄ","IZVĒLĒTIES KĀ MĪĻĀKO","ВЫБЕРИ ЛЮБИМЫМ","VÄLJ FAVORIT");
			// en and es both store "RANKING". profile_rank and the ranking_ rows are different
			// keys with their own texts.
			Add ("photos_highest","RANGFOLGE","RANKING","RANKING","PINGERIDA","SIJOITUS","CLASSEMENT","CLASSIFICA","VERTINIMAS","VĒRTĒŠANA","РЕЙТИНГ","RANKNING");
			// The German text "NEUESTEN" is also the de text of contests_newestfirst. The two keys
			// are still stored and patched separately.
			Add ("photos_recent","NEUESTEN","RECENTLY ADDED","AÑADIDOS RECIENTEMENTE","HILJUTISED","VIIMEKSI LISÄTYT","AJOUTÉS RÉCEMMENT","AGGIUNTI DA POCO","NESENIAI PRIDĖTA","NESEN PIEVIENOTĀS","НЕДАВНО ДОБАВЛЕННЫЕ","NYLIGEN TILLAGDA");
			Add ("photos_random","ZUFÄLLIGE REIHENFOLGE","RANDOM ORDER","ORDEN ALEATORIO","JUHUSLIK RIDA","SATUNNAINEN SIJOITUS","ORDRE ALÉATOIRE","ORDINE ALLEATORIO","ATSITIKTINĖ TVARKA","GADĪJUMA SECĪBĀ","В СЛУЧАЙНОМ ПОРЯДКЕ","SLUMPMÄSSIG ORDNING");
			// Matches details_entries in ten languages. The exception is et, where this row holds
			// "FOTOD" and that one holds "FOTOSID"; the ru text in both ends in a space.
			Add ("photos_photos","FOTOS","PHOTOS","FOTOS","FOTOD","KUVAT","PHOTOS","FOTOGRAFIE","NUOTRAUKOS","FOTOGRĀFIJAS","ФОТОГРАФИИ ","FOTON");
			Add ("photos_rules","REGELN","RULES","NORMAS","REEGLID","SÄÄNNÖT","RÈGLES","NORME","TAISYKLĖS","NOTEIKUMI","ПРАВИЛА","REGLER");
			Add ("photos_prizes","GEWINNE","PRIZES","PREMIOS","AUHINNAD","PALKINNOT","PRIX","PREMI","PRIZAI","BALVAS","ПРИЗЫ","PRISER");
			// An eleven-text row, so every listed language has its own text and the English
			// fallback applies only to codes outside the eleven.
			Add ("photos_choosephoto","AUS DEINER GALERIE WÄHLEN","CHOOSE FROM YOUR GALLERY","ESCOGER DE TU GALERÍA","VALI OMA GALERIIST","VALITSE OMASTA GALLERIASTA","CHOISIR PARMI VOTRE GALERIE","SCEGLI DALLA TUA GALLERIA","PASIRINKITE IŠ SAVO GALERIJOS","IZVĒLIETIES NO SAVAS GALERIJAS","ВЫБРАТЬ ФОТО ИЗ ВАШЕЙ ГАЛЕРЕИ","VÄLJ FRÅN DITT GALLERI");
			// Separate from photos_choosephoto, so the two choices can be reworded independently
			// in any language.
			Add ("photos_takephoto","MACH EIN FOTO","TAKE A PHOTO","SACA UNA FOTO","TEE UUS FOTO","OTA KUVA","PRENDRE UNE PHOTO","FAI UNA FOTO","FOTOGRAFUOTI","UZŅEMIET FOTOGRĀFIJU","СДЕЛАТЬ ФОТО","TA ETT FOTO");

			// The first of three share rows. Each writes its channel name into the text itself, so
			// none of them has a {0} slot to fill.
			Add ("photos_facebook","VIA FACEBOOK TEILEN","SHARE VIA FACEBOOK","COMPARTIR EN FACEBOOK","JAGA FACEBOOKIS","JAA FESARIN KAUTTA","PARTAGER SUR FACEBOOK","CONDIVIDI VIA FACEBOOK","BENDRINTI NAUDOJANT „FACEBOOK“","KOPĪGOT AR FACEBOOK","ПОДЕЛИТЬСЯ НА FACEBOOK","DELA VIA FACEBOOK");
			// The ru text holds two spaces before the channel name. MSG returns it unchanged.
			Add ("photos_twitter","VIA TWITTER TEILEN","SHARE VIA TWITTER","COMPARTIR EN TWITTER","JAGA TWITTERIS","JAA TWITTERIN KAUTTA","PARTAGER SUR TWITTER","CONDIVIDI VIA TWITTER","BENDRINTI NAUDOJANT „TWITTER“","KOPĪGOT AR TWITTER","ПОДЕЛИТЬСЯ В  TWITTER","DELA VIA TWITTER");
			// The channel is spelled into each text ("E-MAIL", "EMAIL", "E-POST"), so there is no
			// shared word to substitute.
			Add ("photos_email","VIA E-MAIL TEILEN","SHARE VIA E-MAIL","COMPARTIR POR CORREO ELECTRÓNICO","JAGA E-KIRJAGA","JAA SÄHKÖPOSTITSE","PARTAGER PAR EMAIL","CONDIVIDI VIA EMAIL","BENDRINTI EL. PAŠTU","KOPĪGOT AR E-PASTU","ПОДЕЛИТЬСЯ ЧЕРЕЗ E-MAIL","DELA VIA E-POST");
			// Sentence case with a final full stop in every language. No slot, no line break.
			Add ("photos_cannotsend","E-Mail für dieses Gerät anpassen.","Configure e-mail in this device.","Configurar el correo electrónico en este dispositivo.","Seadista telefonis e-kirja saatmine.","Määrittää sähköposti tässä laitteessa.","Configurer email dans ce dispositif.","Impostare l'email in questo dispositivo.","Sukonfigūruokite el. paštą šiame įrenginyje.","Konfigurēt e-pastu šajā ierīcē.","Настройка электронной почты в данном устройстве.","Konfigurera e-posten i den här enheten.");
			// The Russian text ends in a space after the "!". MSG does not trim it.
			Add ("photos_emailsent","E-Mail gesandt!","E-mail has been sent!","¡Se ha enviado el correo electrónico!","E-kiri saadetud!","Sähköposti on lähetetty!","Email envoyé!","Email inviata!","El. laiškas išsiųstas!","E-pasts ir nosūtīts!","Электронное письмо было отправлено! ","E-post har skickats!");
			// Paired with photos_emailsent, but the two are unrelated keys. Each needs its own
			// ReplaceOrAdd to patch.
			Add ("photos_emailfailed","E-Mail senden fehlgeschlagen.","E-mail was not sent.","No se ha enviado el correo electrónico","Saatmine ebaõnnestus.","Sähköpostin lähetys epäonnistui.","Email non envoyé.","Email non inviata.","El. laiškas neišsiųstas.","E-pasts nav nosūtīts.","Электронное письмо не было отправлено! ","E-post skickades inte!");
			// Every one of the eleven texts ends in a colon. No text carries a {0} slot, so
			// anything shown after it is joined on outside this table.
			Add ("photos_openwith","mit Evdavan öffnen:","open with Evdavan:","abrir con Evdavan:","ava Evdavan rakenduses:","avaa Evdavan kanssa:","Ouvrir avec Evdavan:","Aprire con Evdavan:","atidaryti naudojant „Evdavan“:","atvērt ar Evdavan:","открыть с Evdavan:","öppna med Evdavan:");
			// Separate from the expired key used by MakeTimeLeftString. Changing this sentence
			// does not alter the time phrase, and the reverse holds too.
			Add ("contest_expired","Wettbewerb ist beendet!","Contest has ended!","¡El concurso ha finalizado!","Konkurss on lõppenud!","Kilpailu on päättynyt!","Concours fini!","Il concorso è finito!","Konkursas baigėsi!","Konkurss ir beidzies!","Конкурс закончился!","Tävlingen har avslutats!");
			// A single word in every language. The key is "message" in lower case, and only an
			// exact match finds it.
			Add ("message","Bemerkung","Notice","Notificación","Teade","Huomata","Avertissement","Notificazione","Pastaba","Paziņojums","Сообщение","Meddelande");
			// Every text refers to the contest in fixed words, so no contest name or count is
			// substituted into it.
			Add ("already_uploaded","Ups... Du hast schon ein Foto für diesen Wettbewerb gesandt!","Oops... You have already submitted a photo to this contest!","Ups... ¡Ya has presentado una foto a este concurso!","Ehee... Oled sellel konkursil juba osalenud!","Oho... Olet jo toimittanut kuva tähän kilpailuun!","Oups... Vous avez déjà présenté une photo à ce concours!","Ups... Hai già presentato una foto a questo concorso!","Oi, jau pateikėte nuotrauką šiam konkursui!","Oho... Jūs jau esat iesniedzis fotogrāfiju šim konkursam!","Ой... Вы уже участвуете в конкурсе!","Hoppsan... Du har redan skickat in en bild till den här tävlingen!");
			
			// A one-word confirmation in each language. fb_post_done below carries the longer
			// message.
			Add ("fb_post_success","Fertig!","Done!","¡Hecho!","Tehtud!","Valmis!","Fait!","Fatto!","Atlikta!","Darīts!","Готово!","Klart!");
			// A fixed sentence naming the service in each language, with no slot.
			Add ("fb_post_done","Meldung zu Facebook gesandt!","Message posted to Facebook!","¡Mensaje colgado en Facebook!","Teade on Facebooki postitatud!","Viesti lähetetty Facebookiin!","Message publié sur Facebook!","Messaggio pubblicato su Facebook!","Pranešimas paskelbtas sistemoje „Facebook“!","Ziņojums publicēts Facebook!","Сообщение размещено на Facebook!","Meddelande skickat till Facebook!");
			
			// The upper-case heading for contest creation. menu_createcontest holds the menu
			// wording under its own key.
			Add ("create_title","NEUER WETTBEWERB","NEW CONTEST","NUEVO CONCURSO","UUS KONKURSS","UUSI KILPAILU","NOUVEAU CONCOURS","NUOVO CONCORSO","NAUJAS KONKURSAS","JAUNS KONKURSS","НОВЫЙ КОНКУРС","NY TÄVLING");
			// The fi text "NIMI" is upper-case while the others are title case. MSG keeps each as
			// stored.
			Add ("create_name","Name","Name","Nombre","Nimi","NIMI","Nom","Nome","Pavadinimas","Nosaukums","Название ","Namn");
			// The angle brackets belong to the stored text, not to any markup. They reach the
			// screen as typed in every language.
			Add ("create_name_placeholder","<einen Namen eingeben>","<name your contest>","<ponle nombre a tu concurso>","<sisesta konkursi nimi>","<kilpailun nimi>","<le nom de votre concours>","<dai un nome al tuo concorso>","<jūsų konkurso pavadinimas>","<ierakstiet konkursa nosaukumu>","<назвать ваш конкурс>","<namnge tävlingen>");
			// The short label. create_start_title holds the upper-case heading for the same field
			// under its own key.
			Add ("create_start","Beginn","Start","Comienzo","Algus","Alkaa","Début","Inizio","Pradžia","Sākt","Начало","Start");
			// Heading counterpart of create_start. Each of the eleven codes has its own text.
			Add ("create_start_title","WETTBEWERB BEGINNT","CONTEST STARTS","EL CONCURSO COMIENZA","KONKURSS ALGAB","KILPAILU ALKAA","LE CONCOURS COMMENCE","IL CONCORSO INIZIA","KONKURSAS PRASIDEDA","KONKURSS SĀKAS","НАЧАЛО КОНКУРСА","TÄVLINGEN STARTAR");
			// The fr and it texts end in a space ("Fin ", "Fine "). The fi text "LOPPU" is
			// upper-case among title-case texts.
			Add ("create_end","Ende","End","Final","Lõpp","LOPPU","Fin ","Fine ","Pabaiga","Beigt","Конец","Slut");
			// Heading counterpart of create_end, upper-case in all eleven languages.
			Add ("create_end_title","WETTBEWERB ENDET","CONTEST ENDS","EL CONCURSO FINALIZA","KONKURSS LÕPEB","KILPAILU PÄÄTTYY","LE CONCOURS FINIT","IL CONCORSO FINISCE","KONKURSAS BAIGIASI","KONKURSS BEIDZAS","КОНЕЦ КОНКУРСА","TÄVLINGEN AVSLUTAS");
			// Plain one-word label in each language. The longer prompt is
			// create_description_placeholder.
			Add ("create_description","Beschreibung","Description","Descripción","Kirjeldus","Kuvaus","Description","Descrizione","Aprašymas","Apraksts","Описание","Beskrivning");
			// Some languages break the placeholder onto two lines with an embedded "\n" and others
			// do not, so its height differs by language.
			Add ("create_description_placeholder","<kurz - was sollen die \nTeilnehmer fotografieren?>","<briefly - what should\nparticipants capture?>","<brevemente, ¿que deberían capturar los participantes?>","<lühidalt - mida osalejad\npeavad pildistama?>","<lyhyesti - mitä pitäisi osallistujien tehdä?>","<brièvement – qu'est ce que les participants doivent capturer?>","<brevemente: cosa devono catturare i partecipanti?>","<trumpai aprašykite, ką \ndalyviai turėtų fotografuoti>","<īsumā - kas jāfotografē \nkonkursa dalībniekiem?>","<короткое описание-что\n участники должны снять?>","< i korthet - vad\n ska deltagarna fotografera? >");
			// Title case throughout, unlike the upper-case create_title. The two keys are kept
			// apart.
			Add ("create_create","Wettbewerb erstellen","Create contest","Crea el concurso","Loo konkurss","Luo kilpailu","Créer le concours","Creare il concorso","Sukurti konkursą","Izveidot konkursu","Создать конкурс","Skapa tävling");
			// The French text ends in a space after the full stop. MSG returns it as stored.
			Add ("create_period_error","Beginndatum muss vor dem Enddatum liegen.","Starting date must be before the end date.","La fecha de comienzo debe ser anterior a la fecha de finalización.","Alguskuupäev peab olema väiksem lõppkuupäevast.","Alkamispäivä on oltava ennen päättymispäivää.","La date de début doit précéder la date de fin. ","La data di inizio deve precedere quella della fine.","Pradžios data turi būti prieš pabaigos datą.","Sākuma datumam kalendārā jāatrodas pirms beigu datuma.","Дата начала конкурса должно быть до даты окончания.","Startdatum måste vara före slutdatum.");
			// The limit 30 is written into each text rather than passed through a {0} slot.
			// Changing the limit therefore means editing all eleven texts.
			Add ("create_duration_error","Höchstdauer eines Wettbewerbs ist 30 Tage. Für mehr Möglichkeiten schau auf www.evdavan.example.","Maximum duration for a contest is 30 days. Please use www.evdavan.example for more options.","La duración máxima de un concurso es de 30 días. Te invitamos a visitar www.evdavan.example para conocer más opciones.","Konkursi maksimaalne kestvus on 30 päeva. Loo pikemad konkursid www.evdavan.example kausu.","Enimmillään kilpailun kesto on 30 päivää. Ole hyvä ja käytä www.evdavan.example lisävaihtoehtoja varten.","La durée maximale d'un concours est 30 jours. C'est possible d'utiliser www.evdavan.example pour connaître d'autres possibilités. ","La durata massima di un concorso sono 30 giorni. Ti invitiamo a visitare www.evdavan.example per conoscere altre opzioni.","Ilgiausia konkurso trukmė yra 30 d. Daugiau parinkčių rasite pasinaudoję www.evdavan.example.","Maksimālais konkursa ilgums ir 30 dienas. Plašāku piedāvājumu, lūdzu, skatiet www.evdavan.example.","Максимальная длительность конкурса 30 дней, Пожалуйста используете www.evdavan.example для дополнительных возможностей","Maximal längd för en tävling är 30 dagar. Gå till www.evdavan.example för fler alternativ.");
			// The text states no length, unlike search_tooshort, which writes its limit of 3 into
			// every language.
			Add ("create_name_error","Wettbewerbsname zu kurz!","Contest name is too short!","¡El nombre del concurso es demasiado corto!","Konkursi nimi on liiga lühike!","Kilpailun nimi on liian lyhyt!","Le nom du concours est trop court!","Il nome del concorso è troppo corto!","Konkurso pavadinimas per trumpas!","Konkursa nosaukums ir pārāk īss!","Название конкурса слишком короткое!","Tävlingsnamnet är för kort!");
			// A short label in each language, with no format slot.
			Add ("create_notify","Follower benachrichtigen","Notify followers","Notificar a tus seguidores","Teavita jälgijaid","Ilmoita seuraajia","Notifier les abonnés","Notifica ai followers","Pranešti stebėtojams","Paziņot sekotājiem","Сообщить последователям","Meddela följare");
			// The fr text ends in two spaces and the ru text in one. Both reach the screen because
			// MSG does not trim.
			Add ("create_ispublic","Öffentlich","Public","Público","Avalik","Julkinen","Public  ","Pubblico","Vieša","Publisks","Открытый ","Offentlig");

			// Shares its de and en texts with contests_ending. The es text "Final" is in title
			// case among upper-case texts.
			Add ("details_ending","ENDEND","ENDING","Final","LõPEB","PÄÄTTYVÄ","FINISSANT","FINE","BAIGIASI","BEIDZAS","ЗАКАНЧИВАЮТСЯ","AVSLUTAR");
			// See photos_photos: the two rows agree in every language except et, and the ru text
			// ends in a space in both.
			Add ("details_entries","FOTOS","PHOTOS","FOTOS","FOTOSID","KUVAT","PHOTOS","FOTOGRAFIE","NUOTRAUKOS","FOTOGRĀFIJAS","ФОТОГРАФИИ ","FOTON");
			// The French text "Par " ends in a space. Whatever is placed after it is joined
			// outside this table.
			Add ("carousel_by","Von","By","Por","Autor","Tekijä","Par ","Di","Autorius","Rīko","Автор","Av");
			// Sentence case in all eleven languages. No slot.
			Add ("carousel_addcomment","Kommentieren","Add comment","Añadir comentario","Lisa kommentaar","Lisää kommentti","Ajouter commentaire","Aggiungere commento","Pridėti komentarą","Pievienot komentāru","Добавить комментарий","Lägg till kommentar");
			// Upper-case heading in every language.
			Add ("carousel_commentstitle","KOMMENTARE","COMMENTS","COMENTARIOS","KOMMENTAARID","KOMMENTIT","COMMENTAIRES","COMMENTI","KOMENTARAI","KOMENTĀRI","КОММЕНТАРИИ","KOMMENTARER");
			// Upper-case in every language. Its de, et and fi texts are the same words as in the
			// send row, stored under a different key.
			Add ("carousel_commentpost","SENDEN","POST","PUBLICAR","SAADA","LÄHETÄ","PUBLIER","PUBBLICARE","SKELBTI","IZVIETOT","ПОСЛАТЬ","SKICKA");
			// es "Cancelar" and lv "Atcelt" are title case amid upper-case texts. The fr text ends
			// in two spaces.
			Add ("carousel_commentcancel","ABBRECHEN","CANCEL","Cancelar","KATKESTA","PERUUTA","ANNULER  ","ANNULLARE","ATŠAUKTI","Atcelt","ОТМЕНА","AVBRYT");
			// The minimum length is not stated in any text, so changing the check does not require
			// editing this row.
			Add ("carousel_commenttooshort","Kommentar zu kurz!","Comment is too short!","¡El comentario es demasiado corto!","Kommentaar on liiga lühike!","Kommenttisi on liian lyhyt!","Le commentaire est trop court!","Il commento è troppo corto!","Komentaras per trumpas!","Komentārs ir pārāk īss!","Комментарий слишком короткий!","Kommentaren är för kort!");
			// The fr, it and ru texts end in spaces. MSG returns them unchanged.
			Add ("carousel_deletecomment","LÖSCHEN","DELETE","BORRAR","KUSTUTA","POISTA","SUPPRIMER  ","CANCELLARE ","TRINTI","DZĒST","УДАЛИТЬ  ","RADERA");
			// Heading for adding a photo. The de text is only "FOTO", while the others name the
			// action.
			Add ("photoupload_title","FOTO","ADD PHOTO","AÑADIR FOTO","LISA FOTO","LISÄÄ KUVA","AJOUTER PHOTO","AGGIUNGERE FOTO","PRIDĖTI NUOTRAUKĄ","PIEVIENOT FOTOGRĀFIJU","ДОБАВИТЬ ФОТО","LÄGG TILL FOTO");
			// Every text ends in a colon, and the fr text has a space after it.
			Add ("photoupload_annotation","Fototitel:","Photo title:","Título de la foto:","Pealkiri:","Kuvan otsikko:","Titre de la photo: ","Titolo della foto:","Nuotraukos pavadinimas:","Fotogrāfijas nosaukums:","Название фото:","Fotorubrik:");
			// A short noun phrase in every language, with no trailing punctuation.
			Add ("photoupload_error","Ladefehler","Upload error","Error en la carga","Viga saatmisel","Latausvirhe","Échec du téléchargement","Errore nella carica","Įkėlimo klaida","Augšupielādes kļūda","Ошибка при загрузке","Fel vid uppladdning");
			// The fi text ends in a space. MSG returns it as stored.
			Add ("photoupload_addtitle","TITEL","ADD TITLE","AÑADIR TÍTULO","LISA PEALKIRI","LISÄÄ OTSIKKO ","AJOUTER TITRE","AGGIUNGERE TITOLO","PRIDĖTI PAVADINIMĄ","PIEVIENOT NOSAUKUMU","ДОБАВИТЬ НАЗВАНИЕ","LÄGG TILL RUBRIK");
			// Every text ends in a colon. It is a separate key from photoupload_addtitle and
			// upload_addtitlehere.
			Add ("photoupload_entertitle","Bitte gib Deinem Foto einen Titel:","Please add title to your photo:","Añádele un título a tu foto:","Palun sisesta oma fotole pealkiri:","Ole hyvä ja lisää otsikko kuvaasi:","Merci d'ajouter le titre de votre photo:","Aggiungi un titolo alla tua foto, prego:","Pridėkite savo nuotraukos pavadinimą:","Lūdzu, pievienojiet savai fotogrāfijai nosaukumu:","Пожалуйста, добавьте название своей фотографии:","Lägg till rubrik till ditt foto:");
			// The first of five uploading texts. This one is an eleven-text row, while uploading2
			// to uploading5 are four-text rows, so only this one has native text in de, es, fr,
			// it, lt, lv and sv.
			Add ("photoupload_uploading1","Klasse Foto! Eine Sekunde, bitte...","Great photo! Please wait a sec...","¡Gran foto! Espera un segundo, por favor...","Hea pilt! Sekund kannatust...","Hieno kuva! Odota hetki...","Belle photo! Attendez un seconde...","Bella foto! Aspetta un secondo...","Nuostabi nuotrauka! Palaukite minutėlę...","Lieliska fotogrāfija! Lūdzu, brīdi uzgaidiet...","Классное фото! Пожалуйста, подождите секундочку …","Fin bild! Vänta en sekund...");
			// Same pattern as uploading1. refreshing1 has all eleven languages, while refreshing2
			// to refreshing5 exist only for et, en, fi and ru.
			Add ("photoupload_refreshing1","Aktualisieren... BTW, wie geht's?","Refreshing... BTW, how are you today?","Actualizando... Por cierto, ¿qué tal va todo hoy?","Värskendame andmeid, kohe jätkame...","Päivitää... BTW, kuinka voit tänään?","Rafraîchissant... À propos, ça va bien?","Aggiornando... Tra parentesi, come stai oggi?","Atnaujinama... Beje, kaip gyvenate?","Atsvaidzinās... Starp citu, kā tev klājas?","Обновление ... Кстати, как настроение?","Uppdaterar... Hur mår du idag förresten?");
			// Every text ends in "!". No slot and no line break.
			Add ("photoupload_tooltip","Hier klicken, um das Foto hochzuladen!","Tap here to upload your photo!","¡Toca aquí para cargar tu foto!","Alusta üleslaadimist siit!","Napauttamalla tätä aloitat kuvan lataamista!","Touchez ici pour télécharger votre photo!","Tocca qui per caricare la tua foto!","Bakstelėkite čia ir įkelkite savo nuotrauką!","Spiediet šeit, lai augšupielādētu savu fotogrāfiju!","Нажмите здесь, чтобы загрузить свою фотографию!","Tryck här för att ladda upp fotot!");
			
			// Every one of the eleven texts ends in a colon. No slot is included, so any progress
			// value is joined on outside this table.
			Add ("photoupload_uploading_progress","Geladen:","Progress:","Progreso:","Laetud:","Ladattu:","Avancement:","Progresso:","Eiga:","Norise:","Ход работы:","Gå vidare:");
			// The fr and sv texts end in a space. MSG keeps the space.
			Add ("photoupload_uploading_refresh","Aktualisieren","Refreshing","Actualizando","Uuendan","Päivitää","Rafraîchissant ","Aggiornando","Atnaujinama","Atsvaidzinās","Обновляет","Uppdaterar ");
			
			// Upper-case heading in every language. The menu entry is the separate key
			// menu_profile.
			Add ("profile_title","PROFIL","PROFILE","PERFIL","KONTO","PROFIILI","PROFIL","PROFILO","PROFILIS","PROFILS","ПРОФИЛЬ","PROFIL");
			// An eleven-text row, so each listed code reads its own stored text here.
			Add ("profile_itsyou","ICH HIER!","IT'S ME!","¡SOY YO!","C'EST MOI!","MINÄ!","C'EST MOI!","SONO IO!","ČIA AŠ!","TAS ESMU ES!","ЭТО Я!","DET ÄR JAG!");
			// Upper-case in every language. feed_followers holds the plural forms under its own
			// key.
			Add ("profile_follow","FREUND","FRIEND","AMIGO","SÕBER","YSTÄVÄ","AMI","AMICO","DRAUGAS (-Ė)","DRAUGS","ДРУГ","VÄN");
			// Upper-case in every language. The et text "KUSTUTA" is also the et text of
			// carousel_deletecomment, stored separately.
			Add ("profile_unfollow","NICHT FOLGEN","UNFOLLOW","DEJAR DE SEGUIR","KUSTUTA","LOPETA SEURAAMINEN","SE DÉSABONNER","SMETTI DI SEGUIRE","NEBESTEBĖTI","NESEKOT","ОТПИСАТЬСЯ","SLUTA FÖLJA");
			// Differs from follow_followers in some languages: et JÄLGIJAT against JÄLGIJAD, and
			// fr ABONNÉS against FOLLOWERS. The keys are patched independently.
			Add ("profile_followers","FOLLOWER","FOLLOWERS","SEGUIDORES","JÄLGIJAT","SEURAAJAT","ABONNÉS","FOLLOWERS","STEBĖTOJAI","SEKOTĀJI","ПОСЛЕДОВАТЕЛИ","FÖLJARE");
			// Here et stores "PILTE" and it stores "FOTO", unlike the similar photos_photos and
			// details_entries rows.
			Add ("profile_entries","FOTOS","PHOTOS","FOTOS","PILTE","KUVAT","PHOTOS","FOTO","NUOTRAUKOS","FOTOGRĀFIJAS","ФОТОГРАФИИ ","FOTON");
			// de and et both store "PUNKTE". Each is still its own key.
			Add ("profile_photopts","PUNKTE","POINTS","PUNTOS","PUNKTE","PISTEET","POINTS","PUNTI","TAŠKAI","PUNKTI","ПУНКТЫ","PUNKTER");
			// A full sentence ending in "!" in every language.
			Add ("profile_private","Dieses Profil ist privat!","This profile is private!","¡Este perfil es privado!","Profiil ei ole avalik!","Tämä profiili on yksityinen!","Ce profil est privée!","Questo profilo è privato!","Šis profilis yra privatus!","Šis profils ir privāts!","Это закрытый профиль!","Denna profil är privat!");
			
			// Upper-case heading. The individual field labels follow as separate keys.
			Add ("editprofile_title","DATEN ÄNDERN","EDIT PROFILE","EDITAR PERFIL","MUUDA ANDMEID","MUOKKAA PROFIILIA","ÉDITER PROFIL","EDITARE PROFILO","REDAGUOTI PROFILĮ","REDIĢĒT PROFILU","ИЗМЕНИТЬ ПРОФИЛЬ","REDIGERA PROFIL");
			// The lv text "Nosaukums" is also the lv text of create_name; the two keys are
			// separate.
			Add ("editprofile_name","Name","Name","Nombre","Nimi","Nimi","Nom","Nome","Vardas","Nosaukums","Имя ","Namn");
			// The fr text "Email  " ends in two spaces. MSG keeps them.
			Add ("editprofile_email","E-Mail","E-mail","Correo electrónico","E-post","Sähköpostiosoite","Email  ","Email","El. paštas","E-pasts","Эл.почта","E-post");
			// Sentence case throughout, with no slot.
			Add ("editprofile_changeimage","Profilbild ändern","Change profile image","Cambiar la imagen de perfil","Muuda profiilipilti","Vaihda profiilikuva","Changer image du profil","Cambiare l'immagine del profilo","Keisti profilio vaizdą","Nomainīt profila attēlu","Изменить фотографию профиля","Ändra profilbild");
			// The fr text ends in four spaces. MSG returns them with the text.
			Add ("editprofile_changepsw","Passwort ändern","Change password","Cambiar la contraseña","Muuda salasõna","Vaihda salasana","Changer mot de passe    ","Cambiare la password","Keisti slaptažodį","Nomainīt paroli","Изменить пароль","Ändra lösenord");
			// The es text is in title case among upper-case texts, and the fr, it and ru texts end
			// in spaces.
			Add ("editprofile_changepsw_title","PASSWORT ÄNDERN","CHANGE PASSWORD","Cambiar la contraseña","MUUDA SALASÕNA","VAIHDA SALASANA","CHANGER MOT DE PASSE ","CAMBIARE LA PASSWORD ","KEISTI SLAPTAŽODĮ","NOMAINĪT PAROLI","ИЗМЕНИТЬ ПАРОЛЬ  ","ÄNDRA LÖSENORD");
			// The es and it texts end in a space after the final full stop. MSG does not trim.
			Add ("editprofile_willsendlink","Check Deine E-Mail, um das Passwort zu ändern.","Check your e-mail to proceed with password change.","Comprueba tu correo electrónico para seguir adelante con el cambio de contraseña. ","Link parooli muutmiseks saadetakse Sinu e-postile.","Tarkista sähköpostisi edetä salasanan vaihtoon.","Vérifiez votre email pour continuer avec le changement de la mot de passe.","Controlla la tua email per procedere con il cambiamento della password. ","Jei norite tęsti slaptažodžio keitimo procesą, patikrinkite savo el. paštą.","Pārbaudiet savu pastu, lai turpinātu paroles nomaiņu.","Проверить почту чтобы приступить к изменению пароля.","Kontrollera din e-post för att gå vidare med ändringen av lösenordet.");
			
			
			// en, et and ru all store "LIKES". Each is still written under its own code by the
			// eleven-text overload.
			Add ("likes_title","LIKES","LIKES","ME GUSTA","LIKES","TYKKÄÄMISET","J'AIME","MI PIACE","PATINKA","PATĪK","LIKES","GILLAR");
			
			// Upper-case except for the es and lv texts, which are in title case. fr and it end in
			// a space.
			Add ("feed_title","AKTIVITÄTEN-FEED","ACTIVITY FEED","Actividad","VAATA UUDISEID","TAPAHTUMASYÖTE","ACTIVITÉ ","ATTIVITÀ ","VEIKLOS SRAUTAS","Aktivitāšu plūsma","ПОСЛЕДНИЕ НОВОСТИ","SE NYHETER");
			// The count 1 is written into each singular text itself; only the plural row below
			// carries a {0} slot.
			Add ("feed_likedphoto","gefällt 1 Foto","liked 1 photo","A … le gustó 1 foto","meeldis 1 foto","tykkääs 1 kuva","aime 1 photo","A … gli è piaciuta 1 foto","patinka 1 nuotrauka","patika 1 fotogrāfija","Понравилось 1 фото","gillade 1 foto");
			// Every language keeps exactly one {0} slot. If these texts go through string.Format,
			// a stray or unmatched brace in any single translation throws FormatException for that
			// language only.
			Add ("feed_likedphotos","gefallen {0} Fotos","liked {0} photos","A … le gustaron {0} fotos","meeldisid {0} fotot","tykätty {0} kuvaa","aime {0} photos","A … gli sono piaciute {0} foto","patinka {0} nuotraukos (-ų)","patika {0} fotogrāfijas","понравилось {0} фотографий","gillade {0} foton");
			// A verb phrase in every language, with no slot. Any name shown before it is joined
			// outside this table.
			Add ("feed_addedphoto","nimmt teil","entered contest","entró a participar en el concurso","lisas foto","tuli kilpailuun","s'est inscrit au concours","si è iscritto nel concorso","dalyvauja konkurse","piedalās konkursā","участников конкурса","anmälde sig till tävlingen");
			// Another verb phrase without a slot, in the same style as feed_addedphoto.
			Add ("feed_addedcomment","hat kommentiert","left a comment","dejó un comentario","lisas kommentaari","kommentoi","a fait un commentaire","ha lasciato un commento","pakomentavo","atstāja komentāru","оставил комментарий","lämnade en kommentar");
			// Plural of the profile_follow word in every language, stored under its own key.
			Add ("feed_followers","FREUNDE","FRIENDS","AMIGOS","SÕBRAD","YSTÄVÄT","AMIS","AMICI","DRAUGAI","DRAUGI","ДРУЗЬЯ","VÄNNER");
			// Upper-case heading, one text per code.
			Add ("feed_history","MEINE GESCHICHTE","MY HISTORY","MI HISTORIAL","MINU AJALUGU","MUN HISTORIA","MON PARCOURS","LA MIA STORIA","MANO ISTORIJA","MANA VĒSTURE","МОЯ ИСТОРИЯ","MIN HISTORIK");
			
			
			// The es text ends in a space. The ru text "ДРУЗЬЯ" is also the ru text of
			// feed_followers.
			Add ("follow_following","FOLGEND","FOLLOWING","SIGUIENDO ","JÄLGITAVAD","SEURATAVAT","ABONNÉ","FOLLOWING","STEBI","SEKOT","ДРУЗЬЯ","FÖLJER");
			// See profile_followers for the languages where the two keys differ.
			Add ("follow_followers","FOLLOWER","FOLLOWERS","SEGUIDORES","JÄLGIJAD","SEURAAJAT","FOLLOWERS","FOLLOWER","STEBĖTOJAI","SEKOTĀJI","ПОСЛЕДОВАТЕЛИ","FÖLJARE");
			
			// The limit 3 is written into every text. A different limit means editing all eleven
			// texts.
			Add ("search_tooshort","Suchtext muss mindestens 3 Zeichen haben…","Search text must be at least 3 letters...","El texto de búsqueda debe tener al menos 3 letras...","Otsing peab olema vähemalt 3 tähte...","Haku tekstin on oltava vähintään 3 kirjainta...","Le texte de recherche doit avoir 3 lettres au moins...","Il testo della ricerca deve includere almeno 3 lettere...","Norint ieškoti teksto reikia įvesti bent 3 raides...","Meklējamajam tekstam jābūt vismaz 3 zīmes garam...","Текст для поиска должен быть не менее 3 букв...","Söktexten måste innehålla minst 3 bokstäver...");
			
			// Every text except the Russian one ends in a colon. MSG returns each as stored, so
			// the Russian label shows without one.
			Add ("account_login","E-Mail:","Login e-mail:","Correo electrónico para iniciar sesión:","E-post:","Sähköposti:","Email de connexion:","Email di accesso:","Prisijungimo el. paštas:","Pieteikties e-pastā:","Эл.почта","Inloggning e-post:");
			// Every one of the eleven texts ends in a colon.
			Add ("account_password","Passwort:","Password:","Contraseña:","Salasõna:","Salasana:","Mot de passe:","Password:","Slaptažodis:","Parole:","Пароль:","Lösenord:");
			// Every text ends in a colon, the ru one included.
			Add ("account_name","Dein Name:","Your name:","Tu nombre:","Sinu nimi:","Nimesi:","Votre nom:","Il tuo nome:","Jūsų vardas:","Jūsu vārds:","Имя:","Ditt namn:");
			// A full instruction ending in "!" in every language.
			Add ("account_noemail","Benutzername (E-Mail) eingeben!","Enter username (e-mail)!","¡Indica tu nombre de usuario (correo electrónico)!","Sisesta kasutajatunnus (e-post)!","Syötä käyttäjätunnuksesi (sähköposti)!","Indiquez votre nom d'utilisateur (email)!","Scrive il nome di utente (email)!","Įveskite naudotojo vardą (el. paštą)!","Ievadiet lietotājvārdu (e-pastu)!","Введите имя пользователя (адрес электронной почты)!","Ange användarnamn (e-post)!");
			// Sentence ending in "!" in every language. No slot.
			Add ("account_incorrectemail","Ungültige E-Mail!","Entered e-mail is invalid!","¡El correo electrónico que has indicado no es válido!","Palun sisesta korrektne e-post!","Syötetty sähköposti on virheellinen!","L'email indiqué n'est pas valide!","L'email indicato non è valido!","Įvestas netinkamas el. paštas!","Ievadītais e-pasts ir nepareizs!","Такой адрес эл. почты является недействительным!","Ogiltig e-postadress!");
			// Sentence ending in "!" in every language.
			Add ("account_nopsw","Bitte Passwort eingeben!","Please enter password!","¡Escribe la contraseña, por favor!","Palun sisesta parool!","Kirjoita salasana!","Merci d'indiquer votre mot de passe!","Scrive la tua password!","Įveskite slaptažodį!","Lūdzu, ievadiet paroli!","Пожалуйста, введите пароль!","Ange lösenord!");
			// The length limit is not stated in the texts, so it can change without editing this
			// row.
			Add ("account_pswshort","Passwort ist etwas zu kurz!","Password is a bit too short!","¡La contraseña es un poco demasiado corta!","Parool on pisut lühike!","Salasana on vähän liian lyhyt!","La mot de passe est un peu trop courte!","La password è un po' troppo corta!","Slaptažodis šiek tiek per trumpas!","Parole nedaudz par īsu!","Пароль является слишком коротким!","Lösenordet är lite för kort!");
			// Ends in "!" in every language, and states no limit either.
			Add ("account_noname","Name ist etwas zu kurz!","Name is a bit too short!","¡El nombre es un poco demasiado corto!","Nimi on pisut lühike!","Nimi on vähän liian lyhyt!","Le nome est un peu trop court!","IL nome è un po' troppo corto!","Vardas šiek tiek per trumpas!","Vārds nedaudz par īsu!","Имя слишком короткое!","Namnet är lite för kort!");
			// A full confirmation sentence. The es text ends with a full stop instead of "!".
			Add ("account_resetdone","Passwortänderungslink an E-Mail gesandt!","Password change link was sent to e-mail!","Se envió a tu correo electrónico un enlace para cambiar la contraseña.","Parooli muutmise link saadetud e-postile!","Salasanan vaihto linkki lähetetään sähköpostiin!","Le lien pour changer la mot de passe a vient d'être envoyé a votre email!","Un link per cambiare la password è stato inviato alla tua email!","Slaptažodžio keitimo nuoroda išsiųsta el. paštu!","Paroles nomaiņas adresi mēs nosūtījām uz e-pastu!","Ссылка для изменения пароля была отправлена на вашу электронную почту!","Lösenordets ändringslänk skickades till e-posten!");
			// Paired with account_disagree. Both are eleven-text rows.
			Add ("account_agree","Stimme zu","I Agree","Acepto","Nõustun","Hyväksyn","D'accord","Accetto","Sutinku","Es piekrītu","Я согласен","Jag accepterar");
			// The et text "Keeldun" also appears in the decline row under its own key.
			Add ("account_disagree","Stimme nicht zu","I disagree","No acepto","Keeldun","En hyväksy","Pas d'accord","Non accetto","Nesutinku","Es nepiekrītu","Я не согласен","Jag accepterar inte");
			// The angle brackets are stored text, as in create_name_placeholder.
			Add ("account_notselected","<nicht gewählt>","<not selected>","<no seleccionado>","<valimata>","<ei valittu>","<pas sélectionné>","<non selezionato>","<nepasirinkta>","<nav izvēlēts>","<не выбран>","<inte vald>");
			// The fr, it and ru texts end in spaces, and lv "Atpakaļ" is in title case among
			// upper-case texts.
			Add ("account_navbar","ZURÜCK","BACK","VOLVER","TAGASI","TAKAISIN","TOURNER  ","TORNARE ","ATGAL","Atpakaļ","НАЗАД     ","TILLBAKA");


			// The fr, it and ru texts end in spaces, and lv "Iestatījumi" is in title case.
			// menu_settings is the separate menu key.
			Add ("settings_title","EINSTELLUNGEN","SETTINGS","AJUSTES","SEADED","ASETUKSET","PARAMÈTRES  ","IMPOSTAZIONI ","NUSTATYMAI","Iestatījumi","НАСТРОЙКИ  ","INSTÄLLNINGAR");
			// The fi and ru texts lack the final "!" that the others carry.
			Add ("settings_ispublic","Öffentliches Profil!","Public profile!","¡Perfil público!","Profiil on avalik!","Julkinen profiili","Profil public!","Profilo pubblico!","Viešasis profilis!","Publisks profils!","Открытый профиль","Offentlig profil!");
			// Sentence case throughout, with no slot.
			Add ("settings_detectlocation","Automatisch erkennen","Detect automatically","Detectar automáticamente","Määra automaatselt","Tunnista automaattisesti","Détecter automatiquement","Rilevare automaticamente","Automatiškai aptikti","Noteikt automātiski","Установить автоматический","Identifiera automatiskt");
			// A single noun in each language.
			Add ("settings_location","Standort","Location","Emplazamiento","Asukoht","Sijainti","Localisation","Localizzazione","Vieta","Vieta","Местоположение","Plats");
			// Upper-case heading. settings_country below holds the short label with a colon.
			Add ("settings_selcountry","LAND AUSWÄHLEN","SELECT COUNTRY","SELECCIONAR PAÍS","VALI RIIK","VALITSE MAA","SÉLECTIONNER PAYS","SCEGLIERE PAESE","PASIRINKITE ŠALĮ","IZVĒLIETIES VALSTI","ВЫБРАТЬ СТРАНУ","VÄLJ LAND");
			// Upper-case heading. settings_region below holds the label.
			Add ("settings_selregion","REGION AUSWÄHLEN","SELECT REGION","SELECCIONAR REGIÓN","VALI PIIRKOND","VALITSE ALUE","SÉLECTIONNER RÉGION","SCEGLIERE REGIONE","PASIRINKITE REGIONĄ","IZVĒLIETIES REĢIONU","ВЫБРАТЬ РЕГИОН","VÄLJ OMRÅDE");
			// Every one of the eleven texts ends in a colon.
			Add ("settings_country","Land:","Country:","País:","Riik:","Maa:","Pays:","Paese:","Šalis:","Valsts:","Страна:","Land:");
			// Every one of the eleven texts ends in a colon.
			Add ("settings_region","Nächste Stadt:","Nearest city:","Ciudad más cercana:","Lähim linn:","Lähin kaupunki:","Ville plus proche:","Città più vicina:","Artimiausias miestas:","Tuvākā pilsēta:","Ближайший город:","Närmaste stad:");
			
			// The step number is written into each text as #1 to #3, so the three rows must stay
			// tied to the matching steps.
			Add ("votelist_step1","Wähle das beste Foto und stimme ab (#1)","Pick the most beautiful photo to like (#1)","Escoge la foto más bonita e indica que te gusta (#1)","Vali parim foto ja hääleta (#1)","Valitse kuva, mistä tykkäät eniten (#1)","Choisissez la photo que vous aimez le plus (#1)","Scegli la foto più bella per dire che ti piace (#1)","Pasirinkite pačią gražiausią nuotrauką, kuri jums patinka (Nr. 1)","Izvēlieties visskaistāko fotogrāfiju, kura jums iepatīkas vislabāk (#1)","Выберите самое красивое фото (#1)","Välj bästa bilden för att gilla (#1)");
			// Lithuanian writes the step as "Nr. 2" rather than "#2", so code that searches a text
			// for "#" finds nothing in lt. The et text ends in a space.
			Add ("votelist_step2","Wähle Deinen Favorit und stimme ab (#2)","Pick your favorite to vote (#2)","Escoge tu favorita y vótala (#2)","Anna hääl selle valiku parimale (#2) ","Mimmoinen kuvaa on näistä paras? (#2)","Choisissez et votez votre photo préféré (#2)","Scegli la tua preferita da votare (#2)","Pasirinkite mėgstamą, už kurią norite balsuoti (Nr. 2)","Izvēlieties savu mīļāko, lai balsotu (#2)","Выберите своего любимчика (#2)","Välj ut din favorit och rösta (#2)");
			// Same step marking as the rows above: "Nr. 3" in lt and "#3" elsewhere. The et text
			// ends in a space.
			Add ("votelist_step3","Letzte Abstimmung (#3)","Last voting round (#3)","Última ronda de votación (#3)","Viimane hääletusvoor (#3) ","Viimeinen vuoro, sama homma (#3)","Dernière série de votation (#3)","Ultima fase di votazione (#3)","Paskutinis balsavimo ratas (Nr. 3)","Pēdējā balsošanas kārta (#3)","Последний раунд голосования (#3)","Sista röstningsrundan (#3)");
			
			
			// Heading only. The full legal text lives in the separate two-text legaltext row.
			Add ("termsofservice","NUTZUNGSBEDINGUNGEN","TERMS OF SERVICE","CONDICIONES DE SERVICIO","KASUTUSTINGIMUSED","TERMS OF SERVICE","CONDITIONS D'UTILISATION","CONDIZIONI DI SERVIZIO","PASLAUGŲ TEIKIMO SĄLYGOS","SERVISA NOTEIKUMI","УСЛОВИЯ ИСПОЛЬЗОВАНИЯ","ANVÄNDARVILLKOR");
			// Appended last by MakeTimeLeftString, after the count and the unit, in every
			// language.
			Add ("timeleft","übrig","left","Quedan...","jäänud","Jäljellä","restent","sinistra","liko","atlikušas","осталось","kvar");
			// Appended last by MakeTimeAgoString, after the count and the unit, in every language.
			Add ("timeago","her","ago","Hace...","tagasi","Sitten","il y a...","fa","prieš","pirms","назад   ","sedan");
			// Returned alone by MakeTimeLeftString for a span of zero or less.
			Add ("expired","abgelaufen","expired","venció","aegunud","Vanhentunut","périmé","scaduto","laikas baigėsi ","notecējis","истекший","löpt ut");
			// Returned alone by MakeTimeAgoString for a span of zero or less.
			Add ("justnow","gerade","just now","justo ahora","just praegu","juuri nyt","juste maintenant","giusto adesso","dabar","nupat","сейчас","just nu");
			// Unit words shared by both time methods, despite the "left" in their names.
			// MakeTimeLeftString reads only the plural keys, while MakeTimeAgoString reads both
			// the singular and plural forms.
			Add ("daysleft","Tage","days","días","päeva","päivää","jours","giorni","d.","dienas","дней","dagar");
			// Read only by MakeTimeAgoString, in its branch for spans above one day up to two
			// days. The fr text ends in a space.
			Add ("dayleft","Tag","day","días","päev","päivä","jour ","giorno","d.","diena","день","dag");
			// Read by both time methods, in the branch for spans above 2 hours up to one day, so
			// the printed count is at least 2.
			Add ("hoursleft","Stunden","hours","horas","tundi","tuntia","heures","ore","val.","stundas","часов","timmar");
			// Read only by MakeTimeAgoString, for spans above 1 hour up to 2 hours. The fr and ru
			// texts end in a space.
			Add ("hourleft","Stunde","hour","horas","tund","tunti","heur ","ora","val.","stunda","час ","timme");
			// No singular minute key exists. Both time methods reach this key only above 2
			// minutes, so the printed count is at least 2.
			Add ("minutesleft","Minuten","minutes","minutos","minutit","minuuttia","minutes","minuti","min.","minūtes","минут","minuter");
			// Used by both time methods for spans above zero up to two minutes.
			Add ("lessthanminute","unter einer Minute","less than minute","menos de minutos","alla minuti","alle minuutin","moins de … minutes","meno di … minuti","mažiau nei minutė","mazāk par minūti","меньше минуты","mindre än en minut");

			// The week, month and year units are read only by MakeTimeAgoString.
			Add ("weekleft","Woche","week","semana","nädal","viikko","semaine","settimana","sav.","nedēļa","неделя","vecka");
			// Read when the span is 14 to 29.99 days, which gives 2 to 4 weeks. From 30 days on,
			// the month branches answer first. The fr text ends in a space.
			Add ("weeksleft","Wochen","weeks","semanas","nädalat","viikoa","semaines ","settimane","sav.","nedēļas","недели","veckor");
			// Read for 30 to 59.99 days, where the month count is 1. fr stores "mois" in both
			// month rows, and the sv text ends in a space.
			Add ("monthleft","Monat","month","mes","kuu","kuukausi","mois","mese","mėn.","mēnesis","месяц","månad ");
			// Read for 60 to 364.99 days, which gives 2 to 12 months. For example, 364 days
			// divided by 30 is 12.13, which prints 12.
			Add ("monthsleft","Monate","months","meses","kuud","kuukautta","mois","mesi","mėn.","mēneši","месяцы","månader");
			// Read for 365 to 729.99 days, where the year count is 1.
			Add ("yearleft","Jahr","year","año","aasta","vuosi","année","anno","m.","gads","год","år");
			// Read from 730 days on. sv stores "år" in both year rows, so Swedish shows the same
			// word for one year and for several.
			Add ("yearsleft","Jahre","years","años","aastar","vuotta","années","anni","m.","gadi","года","år");

			// The quote keys are numbered 1 to 10. MSG cannot list or count keys, so a caller
			// choosing one of them must know the range itself.
			Add ("evdavan_quote1","Evdavan - eine Fotowettbewerb-App zum Spaß oder für Geschäftszwecke.","Evdavan - a photo contest app for fun or business purposes.","Evdavan - una app de concursos fotográficos para divertirse o hacer negocios.","Evdavan - a photo contest app for fun or business purposes.","Evdavan - a photo contest app for fun or business purposes.","Evdavan – un app de concours photo pour votre loisir ou vos affaires.","Evdavan – una app di concorsi fotografici per divertiti o per la tua azienda.","„Evdavan“ – tai nuotraukų konkursų rengimo programa, skirta pramogai arba verslui.","Evdavan - fotogrāfiju konkursa programma izklaides un biznesa vajadzībām.","Evdavan - приложение фотоконкурсов для развлечения или деловых целей!","Evdavan - en fototävlingsapp för nöje eller affärsändamål.");
			// An eleven-text row like the other quotes, so each listed code has a text stored
			// under its own key.
			Add ("evdavan_quote2","Organisiere, nimm teil und gewinne mit der neuen Fotowettbewerb-App Evdavan.","Organize, participate and win in a new photo contest app Evdavan.","Organiza, participa y gana un nuevo concurso fotográfico de la app Evdavan.","Organize, participate and win in a new photo contest app Evdavan.","Organize, participate and win in a new photo contest app Evdavan.","Organisez, inscrivez-vous et gagnez un nouveaux concours photo de Evdavan.","Organizza, partecipa e vince un nuovo concorso fotografico con la app Evdavan.","Organizuokite, dalyvaukite ir laimėkite naudodami naują nuotraukų konkursų rengimo programą „Evdavan“.","Organizējiet, piedalieties un gūstiet uzvaru jaunajā fotokonkursu programmā Evdavan.","Организуй, участвуй и выигрывай реальные призу с Evdavan.","Ordna, delta och vinn i en ny Evdavan fototävlingsapp.");
			// Stored as written. No text carries a {0} slot.
			Add ("evdavan_quote3","If you share your life, you better get rewarded. Evdavan - eine Fotowettbewerb-App.","If you share your life, you better get rewarded. Evdavan - a photo contest app.","Si compartes tu vida, mejor que te den un premio. Evdavan – una app de concursos fotográficos.","If you share your life, you better get rewarded. Evdavan - a photo contest app.","If you share your life, you better get rewarded. Evdavan - a photo contest app.","Si vous partagez votre vie, il vaut mieux d'avoir un prix. Evdavan – un app de concours photo","Se condividi la tua vita, meglio avere un premio. Evdavan – una app di concorsi fotografici.","Evdavan - if you share your life, you better get rewarded. „Evdavan“ – nuotraukų konkursų rengimo programa.","If you share your life, you better get rewarded. Evdavan - fotokonkursu lietojumprogramma.","Если уж делится своей жизнью со всеми, то за достойное вознаграждение. Evdavan - приложение для фотоконкурсов.","If you share your life, you better get rewarded. Evdavan - en fototävlingsapp.");
			// Stored as written under its own key in each of the eleven codes.
			Add ("evdavan_quote4","Jeden Tag neue Wettbewerbe und neue Gewinne. Evdavan - eine Fotowettbewerb-App.","Every day new contest and new prizes. Evdavan - a photo contest app.","Cada día nuevos concursos y nuevos premios. Evdavan – una app de concursos fotográficos.","Every day new contest and new prizes. Evdavan - a photo contest app.","Every day new contest and new prizes. Evdavan - a photo contest app.","Nouveaux concours et prix chaque jour. Evdavan – un app de concours photo","Ogni giorno nuovi concorsi e nuovi premi. Evdavan – una app di concorsi fotografici.","Kiekvieną dieną naujas konkursas ir nauji prizai. „Evdavan“ – nuotraukų konkursų rengimo programa.","Katru dienu jauni konkursi un citas balvas. Evdavan - fotokonkursu lietojumprogramma.","Каждый день новые конкурсы и новые призы. Evdavan - приложение для фотоконкурсов.","Varje dag ny tävling och nya priser. Evdavan - en fototävlingsapp.");
			// The longest of the quote texts. There is no line break, so any wrapping is left to
			// the display.
			Add ("evdavan_quote5","Fordere Deine Freunde heraus und organisiere einen Fotowettbewerb. Evdavan - if you share your life, you better get rewarded.","Challenge your friends and organize a photo contest. Evdavan - if you share your life, you better get rewarded.","Reta a tus amigos y organiza un concurso fotográfico. Evdavan – Si compartes tu vida, mejor que te den un premio.","Challenge your friends and organize a photo contest. Evdavan - if you share your life, you better get rewarded.","Challenge your friends and organize a photo contest. Evdavan - if you share your life, you better get rewarded.","Défiez vos amis et organisez un concours photo. Evdavan – si vous partagez votre vie, il vaut mieux d'avoir un prix. ","Sfida i tuoi amici ed organizza un concorso fotografico. Evdavan – se condividi la tua vita, meglio avere un premio.","Varžykitės su draugais ir organizuokite nuotraukų konkursus. Evdavan - if you share your life, you better get rewarded.","Izaiciniet savus draugus un organizējiet fotokonkursu. If you share your life, you better get rewarded.","Бросьте вызов своим друзьям - организуйте фотоконкурс. Если уж делится своей жизнью со всеми, то за достойное вознаграждение.","Utmana dina vänner och ordna en fototävling. Evdavan - if you share your life, you better get rewarded.");
			// Every language stores an empty text here. MSG falls back to English only when a key
			// is absent, so this lookup returns an empty string in every language.
			Add ("evdavan_quote6","","","","","","","","","","","");
			// Empty in all eleven languages, with the same result in MSG as evdavan_quote6.
			Add ("evdavan_quote7","","","","","","","","","","","");
			// Empty in all eleven languages, so MSG returns an empty string for each of them.
			Add ("evdavan_quote8","","","","","","","","","","","");
			// Empty in all eleven languages. The key exists, so MSG returns an empty string and
			// not the marker text.
			Add ("evdavan_quote9","","","","","","","","","","","");
			// The last of the numbered quotes, also empty in every language.
			Add ("evdavan_quote10","","","","","","","","","","","");

			// A short label in every language. The heading for the same screen is invite_title.
			Add ("menu_invite","Freunde einladen","Invite friends","Invita a tus amigos","Kutsu sõpru","Invite friends","Inviter vos amis","Invita i tuoi amici","Pakviesti draugų","Uzaicināt draugus","Пригласить друзей","Bjud in vänner");
			// The Swedish text is empty. MSG returns that empty string for sv instead of the
			// English sentence, because a stored empty text stops the fallback.
			Add ("fb_login_missing","Diese Eigenschaft erfordert die Facebook-Anmeldung. Deine Anmeldeinfo fehlt oder ist abgelaufen. Bitte melde Dich ab und mit Facebook wieder an.","This feature requires Facebook login. Currently log in info is missing or is expired. Please sign out and log in again with Facebook.","Para esta función necesitas haber iniciado sesión en Facebook. Ahora mismo no hay información sobre tu sesión o ha expirado por favor, vuelve a iniciar la sesión en Facebook.","Sõprade kutsumiseks on vajalik Facebooki kaudu sisselogmine. Hetkel logimisinfo puudub või on aegunud. Palun logi välja ja sisene Evdavansse uuesti Facebooki sisselogimist kasutades.","This feature requires Facebook login. Currently log in info is missing or is expired. Please sign out and log in again with Facebook.","Pour cette fonction vous devez être connecté à Facebook. Maintenant il n'y a pas information sur votre connexion ou bien c'est périmé. Merci de vous reconnecter à Facebook. ","Questa funzione richiede di avere iniziato una sessione di Facebook. Adesso non c´è informazione al riguardo oppure la tua sessione è scaduta, quindi ti preghiamo di tornare ad accedere a Facebook.","Norint naudotis šia funkcija reikia prisijungti prie „Facebook“. Nėra esamos prisijungimo informacijos arba ji nebegalioja. Atsijunkite ir prisijunkite dar kartą naudodami „Facebook“.","Šai funkcijai nepieciešama Facebook pieteikšanās. Patlaban pieteikšanās informācijas nav vai arī tā ir novecojusi. Lūdzu, atsakieties un vēlreiz piesakieties, izmantojot Facebook.","Эта функция требует регистрации в Facebook. В настоящее время информация о входе отсутствует или истекла. Пожалуйста, выйдите из системы и войдите снова через Facebook. ","");
			// Upper-case in every language.
			Add ("invite_invitenow","JETZT EINLADEN","INVITE NOW","INVITAR AHORA","KUTSU NÜÜD","INVITE NOW","INVITER MAINTENANT","INVITARE ADESSO","KVIESTI DABAR","UZAICINĀT TAGAD","ПРИГЛАСИТЬ СЕЙЧАС","BJUD IN NU");
			// Upper-case in every language, with no slot.
			Add ("invite_whoshere","WER IST DA","WHO'S HERE","QUIÉN ESTÁ AQUÍ","JUBA LIITUNUD","WHO'S HERE","QUI EST ICI","CHI È QUI","KAS ČIA","KAS PIETEICIES","КТО ЗДЕСЬ","VEM ÄR HÄR");
			// Paired with invite_unselectall. Each is its own eleven-text row.
			Add ("invite_selectall","ALLE AUSWÄHLEN","SELECT ALL","MARCAR TODOS","VALI KÕIK","SELECT ALL","CHOISIR TOUS","SCEGLIERE TUTTI","ŽYMĖTI VISKĄ","IZVĒLĒTIES VISU","ВЫБРАТЬ ВСЕ","VÄLJ ALLA");
			// Upper-case in every language.
			Add ("invite_unselectall","ALLE ABWÄHLEN","UNSELECT ALL","DESMARCAR TODOS","TÜHISTA VALIK","UNSELECT ALL","ÉCARTER TOUS","ESCLUDERE TUTTI","ATŽYMĖTI VISKĄ","ATCELT VISU IZVĒLI","ОЧИСТИТЬ ВЫБОР","AVMARKERA ALLA");
			// Paired with invite_unselected. Both are eleven-text rows.
			Add ("invite_selected","AUSGEWÄHLT","SELECTED","MARCADOS","VALITUD","SELECTED","CHOISIS","SCELTI","PASIRINKTA","IZVĒLĒTIE","ВЫБРАННЫЕ","VALDA");
			// The et text is just "EI". MSG returns it as stored.
			Add ("invite_unselected","ABGEWÄHLT","UNSELECTED","DESMARCADOS","EI","UNSELECTED","ÉCARTÉS","ESCLUSI","NEPASIRINKTA","IZVĒLE ATCELTA","НЕОТОБРАННЫЕ","AVMARKERADE");
			// Title case throughout. The it text keeps the English word "Following".
			Add ("invite_following","Folgend","Following","Siguiendo","Jälgin","Following","Abonné","Following","Stebima","Seko","Подписчик","Följer");
			// Counterpart of invite_following. Each key has its own eleven texts.
			Add ("invite_notfollowing","Nicht folgend","Not following","No siguiendo","Ei jälgi","Not following","Desabonné","Non seguendo","Nestebima","Neseko","Не подписчик","Följer inte");
			// Upper-case in every language.
			Add ("invite_unfollowall","KEINEM FOLGEN","UNFOLLOW ALL","DEJAR DE SEGUIR A TODOS","LÕPETA","UNFOLLOW ALL","SE DESABONNER DE TOUS","SMETTERE DI SEGUIRE TUTTI","NEBESTEBĖTI VISKO","NESEKOT NEVIENAM","ОТПИСАТЬСЯ ОТ ВСЕХ","SLUTA FÖLJA ALLA");
			// Counterpart of invite_unfollowall.
			Add ("invite_followall","ALLEN FOLGEN","FOLLOW ALL","SEGUIR A TODOS","JÄLGI KÕIKI","FOLLOW ALL","S'ABONNER À TOUS","SEGUIRE TUTTI","STEBĖTI VISKĄ","SEKOT VISIEM","ПОДПИСАТЬСЯ НА ВСЕХ","FÖLJ ALLA");
			// The {0} slot sits at a different place in the sentence per language, e.g. after the
			// verb in Estonian, so the number has to be substituted rather than appended.
			Add ("invite_sendinvite","{0} Freunde von Facebook einladen","Invite {0} friends from Facebook","Invitar a {0} amigos de Facebook","Kutsu Facebookist {0} sõpra","Invite {0} friends from Facebook","Inviter {0} amis de Facebook","Invitare {0} amici di Facebook","Kviesti {0} draugus (-ų) iš „Facebook“","Uzaiciniet {0} draugus no Facebook","Пригласить {0} друзей из Facebook","Bjud in {0} vänner från Facebook");
			// Ends in "!" in every language, with no slot.
			Add ("invite_cometoevdavan","Komm zu Evdavan!","Come to Evdavan!","Ven a Evdavan!","Tule Evdavansse!","Come to Evdavan!","Venez à Evdavan!","Vieni a Evdavan!","Apsilankykite „Evdavan“!","Nāciet uz Evdavan!","Заходи в Evdavan!","Kom till Evdavan!");
			// Every text is a question ending in "?". Unlike the invite rows around it, there is
			// no slot to fill.
			Add ("createcontest_sendinvite","Lade Deine Facebook-Freunde zum Wettbewerb ein?","Invite your Facebook friends to contest?","Deseas invitar a tus amigos de Facebook a un concurso?","Kas soovid kutsuda Facebooki sõpru?","Invite your Facebook friends to contest?","Est-ce que vous voulez inviter vos amis de Facebook à un concours?","Vuoi invitare i tuoi amici di Facebook a un concorso?","Norite pakviesti „Facebook“ draugų į konkursą?","Vēlaties uzaicināt savus Facebook draugus piedalīties konkursā?","Пригласить друзей из Facebook участвовать в конкурсе?","Bjud in dina Facebook-vänner till tävlingen?");
			// The escaped quotes put the substituted value inside quotation marks in every
			// language; the {0} slot must stay inside them.
			Add ("invite_createdcontest","Hallo! Ich habe bei Evdavan einen neuen Wettbewerb \"{0}\" entworfen. Ich würde Dich gern da sehen.","Hi! I just created new contest in Evdavan called \"{0}\". Would love to see You there.","¡Hola! Acabo de crear un nuevo concurso en Evdavan llamado \"{0}\". Me encantaría verte por allí.","Tule vaata, tegin Evdavans konkursi \"{0}\". Tule osalema!","Hi! I just created new contest in Evdavan called \"{0}\". Would love to see You there.","Salut! Je viens de créer un nouveau concours de Evdavan appelé \"{0}\" et j'aimerai vous inviter à participer!","Ciao! Ho appena creato un nuovo concorso di Evdavan chiamato \"{0}\" e mi piacerebbe che tu ci fossi!","Sveiki! Tik ką sukūriau naują „Evdavan“ konkursą pavadinimu \"{0}\". Siūlyčiau dalyvauti ir jums.","Sveiki! Nupat izveidoju Evdavan jaunu konkursu - \"{0}\".  Būsim priecīgi redzēt jūs šeit.","Привет! Присоединяйся к моему фотоконкурсу \"{0}\" в Evdavan.","Hej! Jag har precis skapat en ny tävling i Evdavan, som heter \"{0}\". Skulle vara kul att se dig där.");
			// Each of the eleven texts keeps one {0} slot inside escaped double quotes, so the
			// substituted value appears inside quotation marks in every language. The ru text has
			// a space after the slot inside the quotes.
			Add ("invite_cometocontest","Hallo! Mach mit beim Evdavan-Fotowettbewerb \"{0}\".","Hi there! Join me in Evdavan photocontest \"{0}\".","¡Hola! Únete a mí en el concurso de fotografía \"{0}\" de Evdavan.","Tule osale Evdavan konkursil \"{0}\".","Hi there! Join me in Evdavan photocontest \"{0}\".","Salut! Venez avec moi au concours photo \"{0}\" de Evdavan.","Ciao! Vieni con me al concorso di fotografia \"{0}\" di Evdavan.","Sveiki! Prisijunkite prie manęs „Evdavan“ nuotraukų konkurse \"{0}\".","Sveiciens visiem! Pievienojieties man Evdavan fotokonkursā \"{0}\".","Привет! Я только что создал новый конкурс в Evdavan, который называется \"{0} \". Присоединяйся!","Hej du! Häng med mig på Evdavans fototävling \"{0}\".");
			// Upper-case except the fr text, which is in title case.
			Add ("invite_title","FREUNDE EINLADEN","INVITE FRIENDS","INVITAR A TUS AMIGOS","KUTSU SÕPRU","INVITE FRIENDS","Inviter vos amis","INVITARE I TUOI AMICI","PAKVIESTI DRAUGŲ","UZAICINĀT DRAUGUS","ПРИГЛАСИТЬ ДРУЗЕЙ","BJUD IN VÄNNER");
			// Separate from photoupload_addtitle and photoupload_entertitle, so the three prompts
			// can be reworded independently.
			Add ("upload_addtitlehere","Hier Fototitel eingeben.","Enter photo title here.","Indica el título de la fotografía aquí.","Sisesta siia foto pealkiri.","Enter photo title here.","Indiquez ici le titre de la photographie.","Indica il titolo della fotografia qui. ","Čia įveskite nuotraukos pavadinimą.","Ievadiet šeit fotogrāfijas nosaukumu","Введи название фото здесь.","Ange fotorubriken här.");
			
			// A single word in each language. The display names of languages come from
			// GetLanguageNameByCode, not from this row.
			Add ("settings_language","Sprache","Language","Idioma","Keel","Kieli","Langue","Lingua","Kalba","Valoda","Язык","Språk");
			
			// Its key starts with invite_sendinvite but is a different key, and unlike that one
			// its texts hold no {0} slot.
			Add ("invite_sendinvite1","Suche Freunde aus Facebook","Search friends from Facebook","Buscar amigos de Facebook","Otsi Facebookist","Etsi Fesarista","Rechercher des amis de Facebook","Cerca amici su Facebook","Ieškoti draugų iš Facebook","Meklēt draugus no Facebook","Поиск друзей из Facebook","Sök vänner från Facebook");
			
			// From here on, rows carry four texts in the order et, en, fi, ru, so "alle" is the
			// Finnish text. This key exists only in those four languages; MSG gives the other seven
			// codes the English text.
			Add ("lessthan","vähem kui","less than","alle","меньше");
			// A four-text row, so it exists for et, en, fi and ru only, and every other code
			// receives the English text "Canceled.".
			Add ("invite_request_cancelled","Katkestati.","Canceled.","Canceled.","Canceled.");
			
			// Its et, en and ru texts equal those of timeleft, and its fi text differs only in its
			// lower-case first letter. The two keys are stored separately.
			Add ("profile_left","jäänud","left","jäljellä","осталось");
			// Four-text row. Every code outside et, en, fi and ru reads the English "RANK".
			Add ("profile_rank","RANK","RANK","ARVOASTE","РЕЙТИНГ");
		
		
			// Four-text rows again, in the order et, en, fi, ru. A lookup in de, es, fr, it, lt,
			// lv or sv returns the English text.
			Add ("profile_powerlike_info1","Iga powerlike võrdub 3 tavalise häälega. Powerlike-sid saad juurde kui:","Every powerlike equals 3 ordinary likes. You can earn more powerlikes by:","Jokainen powerlike vastaa 3 tavallista like. Voit ansaita enemmän powerlikejä kun: ","Каждый Powerлайк равен 3 обычным лайкам  Ты получишь больше Powerлайков если :");
			// The counts 5 and 3 in these rows are written into the texts. Changing either value
			// means editing each of the four languages.
			Add ("profile_powerlike_info2","- kutsud oma Facebooki sõbrad Evdavanga liituma. 5 Powerlike'i iga liitunud sõbra eest!","- inviting your Facebook friends to join Evdavan (5 Powerlikes per each join)"," - kutsumalla Facebook ystäviä liittymään Evdavanan (5 Powerlike jokaiselta liittyjältä)","- пригласить друзей в Evdavan (5 Powerлайков за одну регистрацию)");
			// The threshold 25 is part of each text, not a slot. Codes outside et, en, fi and ru
			// read the English sentence.
			Add ("profile_powerlike_info3","- korraldad konkursi, kuhu riputatakse üles rohkem kui 25 fotot!","- arranging contest that have more than 25 entries"," - järjestämällä kilpailun, mihin ladataan yli 25 kuvaa","- организация конкурса, где участвует больше 25 фотографий");
			
			// The rows from here on are written as Add( without a space before the parenthesis.
			// Spacing does not matter to the compiler, so the overload is still chosen by the
			// count of texts alone.
			Add("ranking_title","EDETABEL","RANKINGS","SIJOITUS","РЕЙТИНГИ");
			// Four-text row, so de, es, fr, it, lt, lv and sv read the English "WORLD TOP".
			Add("ranking_worldtop","ÜLEMAAILMNE TOP","WORLD TOP","MAAILMAN TOP","ВСЕМИРНЫЙ ТОП");
			// et, en and fi all store "TOP". Each is still written under its own code.
			Add("ranking_regiontop","TOP","TOP","TOP","ТОП");
			// Four-text row in the order et, en, fi, ru, like the others of this group.
			Add("ranking_friendstop","SÕPRADE TOP","FRIENDS TOP","YSTÄVIEN TOP","ТОП ДРУЗЕЙ");
			// The ru text "РЕЙТИНГ" is also the ru text of profile_rank, under a separate key.
			Add("menu_ranking","Edetabel","Rankings","Sijoitus","РЕЙТИНГ");
		
			// A four-text heading. Other codes read the English "Notification settings".
			Add("settings_notification","Teadete (notificationite) saatmise seaded","Notification settings","Ilmoitus-asetukset","Настройки оповещений");
		
			// Every text ends in a colon, so it introduces the list rows below. Those rows are
			// separate keys fetched one by one.
			Add("settings_notifications_willsend","Tahan saada teadet siis, kui:","I want to receive notifications when:","Haluan saada ilmoituksen, kun:","Я хочу получать оповещения тогда, когда:");
			// The fi texts in this list start with a space before the dash, while the others start
			// with the dash. MSG keeps the leading space.
			Add("settings_notifications_1","- võidan konkursi","- I win contest"," - Voitan kilpailun","- я выиграю конкурс");
			// Same layout as the row above: a leading dash, and in fi a leading space as well.
			Add("settings_notifications_2","- saan punkte","- I receive points"," - Saan pisteitä","- я получу баллы");
			// Four texts only. Codes outside et, en, fi and ru read the English item.
			Add("settings_notifications_3","- minu foto meeldis kellelegi","- somebody likes my photo"," - Joku tykkää kuvastani","- кому то понравилась моя фотография");
			// The item is a fixed phrase with no slot for a name.
			Add("settings_notifications_4","- sõber tegi uue konkursi","- my friend creates new contest"," - Ystäväni luo uuden kilpailun","- мой друг создал новый конкурс");
			// Same list layout, with a dash-led item in each of the four languages.
			Add("settings_notifications_5","- minu fotole tuli uus kommentaar","- somebody comments my photo"," - Joku kommentoi kuvani","- кто то прокомментировал мое фото");
			// The last list item. Both options are written with a slash inside the one text rather
			// than split into two keys.
			Add("settings_notifications_6","- keegi alustas/lõpetas minu jälgimise","- somebody started/stopped following me"," - Joku aloitti/lopetti seuraa minua","- кто то подписался/отписался от меня");
			
			
			
			// A four-text row. Other codes read the English sentence, which states no count,
			// unlike carousel_powervoted.
			Add("carousel_nopowerlikes","Kahjuks on sinu kontol praegu Powerliked otsa saanud. Kutsu FB sõpru ja saad Powerlike'i juurde!","Sorry you have no Powerlikes left on your account. Get more by inviting FB friends to join Evdavan!","Valitettavast sinulla ei ole Powerlikejä jäljellä. Hanki lisää kutsumalla FB ystäviä liittymään Evdavanan!","К сожалению у вас не осталось больше Powerлайков на вашем счету. Получи еще пригласив своих друзей в Evdavan!");
			// Each of the four texts keeps one {0} slot.
			Add("carousel_powervoted","Pidi olema hea pilt, kütsid punkte mühinaga! Sul on järel veel {0} Powerlike'i.","You used Powerlike – the pic must be that good!. You have {0} Powerlikes left.","Käytit Powerlike - hyvä valinta!. Sinulla on {0} Powerlikes jäljellä.","Вы использовали свой Powerлайк, осталос {0} ");
			
			// The only contests_ key in the four-text shape. The neighbouring contests_ keys are
			// eleven-text rows, so only this one shows English in de, es, fr, it, lt, lv and sv.
			Add("contests_coming","TULEMAS","COMING","TULOSSA","ПРЕДСТОЯЩИЕ");
			
			
			// The "->" in each text is two plain characters, not an escape. The text reaches the
			// screen as written.
			Add("ios_fb_problem","Facebookiga sisselogimine läks metsa. Palun vaata, et Settings->Facebook all on Evdavan lubatud.","Facebook login failed. Please check that Settings->Facebook for Evdavan is turned on.","Fesarin kautta sisäänkirjautuminen epäonnistui. Ole hyvä ja tarkista, että asetukset -> Facebook Evdavanssa on päällä.","Регистрация с Facebook не удалась. Пожалуйста проверьте в Настройки->Facebook что настройки для Evdavan включены.");
			
			// The longer companion of connection_error. As a four-text row it exists only for et,
			// en, fi and ru.
			Add("cannot_connect_server","Proovisime, aga ei õnnestu luua ühendust meie serveriga. Palun kontrolli, et internetiühendus oleks sisse lülitatud.","We couldnt connect you to server. Please check that you have enabled internet connection.","Emme pystyneet yhdistää sinut palvelimeen. Ole hyvä ja tarkista, että olet aktivoinut Internet-yhteyksen.","Связь с сервером отсутствует. Пожалуйста проверьте что у вас включены интернет настройки."	);
			
			// Four texts, so codes outside et, en, fi and ru read the English line. Only
			// uploading1 has texts in all eleven languages.
			Add("photoupload_uploading2","Tõmba sügavalt hinge…","Sing the elevator music for us.","Laula meille hissi musiikkia...","Сделай один глубокий вздох..."	);
			// Four-text row in the order et, en, fi, ru.
			Add("photoupload_uploading3","Virtuaaltuvid lendavad foto noka vahel serverisse.","Wait a sec while satellites move into positions.","Venaas hetki, kun satelliitit liikkuvat asemiin.","Подожди секундочку пока звезды сойдутся..."	);
			// The et and ru texts differ in content from the en and fi ones. Each language reads
			// only its own text.
			Add("photoupload_uploading4","Evdavan reisisaatjad aitavad su pildi kiiresti kohale viia.","Hold it, hold it, hold it…","Pidä se, pidä se, pidä se…","Бортпроводники Evdavan помогут тебе быстро доставить твои фотографии."	);
			// The last of the numbered uploading texts, in four languages only.
			Add("photoupload_uploading5","Mõtleme tulevikus siia ühe humoorika teksti panna.","Loading humorous message... Please wait.","Ladataan hauskaa viestiä... Ole hyvä ja odota.","В будущем здесь будет смешная шутка... Подожди немного."	);
			
			// The first four-text follow-up to refreshing1. Other codes fall back to English.
			Add("photoupload_refreshing2","Hea pilt, võiksid seda jagada ka Facebookis!","Great photo, you should share it on Facebook!","Mahtava kuva, sinun pitäisi jakaa sitä Fesarissa!","Отличное фото! Тебе стоит поделится ею с друзьями на Facebook!"	);
			// The "->" inside the en text is plain text, not an escape.
			Add("photoupload_refreshing3","Kas teadsid, et seadetest näed, kes Facebooki sõpradest kasutavad Evdavant?","Under Settings->Invite you can see who of your Facebook friends are using Evdavan.","Asetuksissa näet Fesarin-ystäviä, ketkä jo käyttää Evdavan sovellusta.","В Настройках ты можешь увидеть, кто из твоих Facebook  друзей уже пользуется Evdavan."	);
			// Four-text row. No slot.
			Add("photoupload_refreshing4","Võidu võimaluse suurendamiseks leia pildi alt jagamise nupp.","For increasing chances to win find the share button under your photo.","Jotta voitton mahdollisuukset olisivat paremmat, löydät jaa-painikeen sun kuva alta.","Для повышения своих шансов выиграть, поделись своей фотографией нажав кнопку “Поделится” под фото."	);
			// The last of the numbered refreshing texts, in four languages only.
			Add("photoupload_refreshing5","Oma naljasoont võid demonstreerida ise konkurssi korraldades.","You can show your sense of humour with organizing your own photo contest!","Voit näyttää huumorintajua järjestämällä oman hauskan valokuvakilpailun!","Свое чувство юмора можешь продемонстрировать сделав свой конкурс!"	);
			
			// The limit 50 is written into each text. Its fi and ru texts are the English
			// sentence, so those codes show English here.
			Add("invite_fb50max","Sorri, Zuckerberg lubab kutsuda maksimaalselt 50 sõpra.","Sorry, Zuckerberg allows 50 friends max.","Sorry, Zuckerberg allows 50 friends max.","Sorry, Zuckerberg allows 50 friends max."	);
			// The fi and ru texts repeat the English sentence. Each code still has its own key.
			Add("could_not_open_photo","Fotot ei õnnestunud avada :(","Could not open the photo :(","Could not open the photo :(","Could not open the photo :(");
			
			
			
			//Photoupload
			Add("photoupload_publishtofb","saada Facebooki","publish on my FB wall","publish on my FB wall","publish on my FB wall");
			// The fi and ru texts repeat the English sentence under their own keys.
			Add("photoupload_fbfailed","Facebooki autoriseerimine ei tulnud välja. Palun proovi uuesti või eemalda linnuke.","Facebook authorization failed. Please try again or uncheck checkbox.","Facebook authorization failed. Please try again or uncheck checkbox.","Facebook authorization failed. Please try again or uncheck checkbox.");
			// Each "\n\n" escape inserts two line breaks, so the question appears after a blank
			// line in every language.
			Add("photoupload_getaviary","Evdavan vajab fotode muutmiseks Aviary app-i. Sinu telefoni pole seda paigaldatud.\n\n Kas soovid paigaldada praegu?","Evdavan uses Aviary app for photofilters. Currently you do not have it installed.\n\n Do you want to download it now?","Evdavan uses Aviary app for photofilters. Currently you do not have it installed.\n\n Do you want to download it now?","Evdavan uses Aviary app for photofilters. Currently you do not have it installed.\n\n Do you want to download it now?");
			// Separate from Canceled and invite_request_cancelled, so each cancel message is
			// patched on its own.
			Add("fb_cancelled","Facebooki sisselogimine katkestati","Facebook login was canceled","Facebook login was canceled","Facebook login was canceled"	);
			// The last four-text row. Only the two-text legal row comes after it.
			Add("fb_error","Facebooki viga","Facebook error","Facebook error","Facebook error"	);
			
			
			
			
			//Eula and TOS
			
			
			Add("legaltext","<html><head><meta name='format-detection' content='telephone=no'></head><body bgcolor='#000000'  text='white' style='font-family:helvetica;'>" +
			
			"\r\n" +
"<br>\r\n" +
"\t\t\t<h3>EVDAVAN</h3>\r\n" +
"\r\n" +
"\t\t\t<p><strong>TERMS OF USE</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p><em>effective on </em><em>31st</em><em> of </em><em>May</em><em> 2013</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>By accessing or using the Evdavan website (<a href='http://www.evdavan.example'>www.evdavan.example</a>), the Evdavan mobile\r\n" +
"\t\t\tapplication or any other applications, products or services provided by\r\n" +
"\t\t\tEvdavan (hereinafter collectively the &ldquo;<strong>Service</strong>&rdquo;)\r\n" +
"\t\t\tyou agree to be bound by these terms of use (hereinafter the &ldquo;<strong>Terms</strong>&rdquo;).\r\n" +
"\t\t\tIf you do not agree to the Terms, do not access or use the Service.</p>\r\n" +
"\r\n" +
"\t\t\t<p>Evdavan (hereinafter &ldquo;<strong>we</strong>&rdquo; or &ldquo;<strong>us</strong>&rdquo;\r\n" +
"\t\t\tor &ldquo;<strong>our</strong>&rdquo;) reserves the right in its sole\r\n" +
"\t\t\tdiscretion to amend, modify or update these Terms from time to time with\r\n" +
"\t\t\tor without giving prior notice to you. You agree and acknowledge that\r\n" +
"\t\t\tyou are deemed to have been notified of the amendment, modification or\r\n" +
"\t\t\tupdate of the Terms once we have posted them on our website and that\r\n" +
"\t\t\tyour continued use of the Service after any amendment, modification or\r\n" +
"\t\t\tupdate of the Terms shall constitute your acceptance of such Terms.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>1. Use of Service</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Users and accounts</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>We grant you permission to access and use the Service provided that\r\n" +
"\t\t\tyou are at least 13 years old and you use the Service solely for your\r\n" +
"\t\t\tpersonal and non-commercial use. We reserve the right to provide you the\r\n" +
"\t\t\tService for commercial use. You agree that in such event you may be\r\n" +
"\t\t\trequired to agree to specific terms (e.g. Business Terms of Use).</p>\r\n" +
"\r\n" +
"\t\t\t<p>Users under the age of 18 must have the consent or approval of their\r\n" +
"\t\t\tlegal representative (i.e. parent or legal guardian) to access and use\r\n" +
"\t\t\tthe Service. We assume the existence of such consent or approval. In\r\n" +
"\t\t\torder to access and use the Service you will have to create an account.\r\n" +
"\t\t\tYou are not allowed to use another user&rsquo;s account without the\r\n" +
"\t\t\tpermission of the other user. When creating an account you are obligated\r\n" +
"\t\t\tto provide accurate and complete information. If you create an account\r\n" +
"\t\t\tyou are responsible for maintaining the confidentiality of your member\r\n" +
"\t\t\tidentification and password information and for restricting access to\r\n" +
"\t\t\tyour computer. You agree to be solely responsible for all activities\r\n" +
"\t\t\tthat occur on your account.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You may have the possibility to access, use and interact with the\r\n" +
"\t\t\tService through third party social networking websites and products such\r\n" +
"\t\t\tas Facebook, Twitter or others.</p>\r\n" +
"\r\n" +
"\t\t\t<p>If you wish to access and use the Service for commercial purposes you\r\n" +
"\t\t\tare required to create a business account and agree to our Business\r\n" +
"\t\t\tTerms of Use.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>User conduct and User Content</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>By accessing or using the Service you represent and warrant that your\r\n" +
"\t\t\tactivities are lawful in every jurisdiction where you access or use the\r\n" +
"\t\t\tService.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You may not use the Service for any illegal or unauthorised purpose.\r\n" +
"\t\t\tYou agree to comply with all laws, rules and regulations applicable to\r\n" +
"\t\t\tyour use of the Service and your content (i.e. any data, text, files,\r\n" +
"\t\t\tinformation, graphics, photos, applications, comments and other content\r\n" +
"\t\t\tor materials; hereinafter collectively &ldquo;<strong>Content</strong>&rdquo;)\r\n" +
"\t\t\tincluding without limitation to copyright laws. You agree not to use the\r\n" +
"\t\t\tService in any manner that might interfere with the rights of third\r\n" +
"\t\t\tparties and you agree not to engage into any activity that might\r\n" +
"\t\t\tcompromise the security of the Service, render the Service inaccessible\r\n" +
"\t\t\tto other users or in any other way disrupt, interfere with or cause\r\n" +
"\t\t\tdamage to the Service or any Content posted therein.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You agree to adhere to generally accepted rules of etiquette and\r\n" +
"\t\t\tstandards of behaviour. You may not upload, post, transmit or otherwise\r\n" +
"\t\t\tmake available through the Service any Content which (i) is violent,\r\n" +
"\t\t\thateful, nude, partially nude, sexually explicit, pornographic,\r\n" +
"\t\t\tdiscriminatory, defamatory, unlawful, or infringing (including\r\n" +
"\t\t\tinfringing any patent, copyright, trademark, trade secret or any other\r\n" +
"\t\t\tintellectual property right); (ii) breaches a duty of confidentiality by\r\n" +
"\t\t\twhich you are bound due to a contractual relationship; (iii) a\r\n" +
"\t\t\treasonable person would consider to be abusive, harassing, threatening,\r\n" +
"\t\t\tharmful (including harmful for children), vulgar, violent,\r\n" +
"\t\t\tdiscriminatory or in any other way objectionable or offensive; (iv)\r\n" +
"\t\t\tviolates or encourages others to violate any applicable laws, rules or\r\n" +
"\t\t\tregulations; (v) contains viruses, worms or any other similar harmful\r\n" +
"\t\t\tprogramming routines. You shall remain solely responsible for your\r\n" +
"\t\t\tconduct and any Content that you upload, post, transmit or otherwise\r\n" +
"\t\t\tmake available through the Service.</p>\r\n" +
"\r\n" +
"\t\t\t<p>We are not obligated to accept, display, review, monitor, edit or\r\n" +
"\t\t\tmaintain any Content. You agree and acknowledge that you do not rely on\r\n" +
"\t\t\tus to monitor or edit the Content and that the Service may contain\r\n" +
"\t\t\tContent which you might find offensive. You hereby waive any and all\r\n" +
"\t\t\tclaims and objections that you might have against us with respect to\r\n" +
"\t\t\tviewing such Content.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Removal or Deletion of Content and Accounts</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>We reserve the right to remove, edit, block or delete any Content or\r\n" +
"\t\t\taccounts from the Service without prior notice for any reason whatsoever\r\n" +
"\t\t\tat any time. We may, but have no obligation to remove, edit, block or\r\n" +
"\t\t\tdelete any Content or account which we determine in our sole discretion\r\n" +
"\t\t\tviolates these Terms.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Use of Service</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>Although it is in our best intention for the Service to be available\r\n" +
"\t\t\tas much as possible, there will be occasions when the Service may be\r\n" +
"\t\t\tinterrupted, including, without limitation, for scheduled maintenance or\r\n" +
"\t\t\tupgrades, for emergency repairs, or due to failure of telecommunications\r\n" +
"\t\t\tlinks and/or equipment. We assume no liability for any modification,\r\n" +
"\t\t\tsuspension, or discontinuation of the Services, or the loss of any\r\n" +
"\t\t\tContent.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Modification or Termination of Service</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>We reserve the right to modify or terminate the Service or your\r\n" +
"\t\t\taccess to the Service without prior notice for any reason whatsoever at\r\n" +
"\t\t\tany time. If you wish to deactivate or delete your account, send a\r\n" +
"\t\t\trespective request to our e-mail address <a\r\n" +
"\t\t\t\thref='mailto:support@evdavan.example'>support@evdavan.example</a> and we shall\r\n" +
"\t\t\tdeactivate or delete your account.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You agree and acknowledge that upon termination of the Service either\r\n" +
"\t\t\tby you or by us the Content uploaded, posted, transmitted or otherwise\r\n" +
"\t\t\tmade available through the Service by you shall no longer be accessible\r\n" +
"\t\t\tthrough your account, but nonetheless such Content may persist, appear\r\n" +
"\t\t\tand be accessible to others within the Service.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>2. Copyright and Licenses</strong></p>\r\n" +
"\r\n" +
"\t\t\tBy agreeing to these Terms you agree to the terms and conditions of the\r\n" +
"\t\t\tEnd-User License Agreement (<a href='http://www.evdavan.example/www/index.php/en/site/page?view=eula'>EULA</a>).\r\n" +
"\r\n" +
"\t\t\t<p>The Service contains content owned or licensed by us. You agree and\r\n" +
"\t\t\tacknowledge that such content is protected by copyright, trademark,\r\n" +
"\t\t\tpatent, trade secret and other laws, and, as between you and us, we own\r\n" +
"\t\t\tand retain all rights in such content and the Service. You shall not\r\n" +
"\t\t\tremove, alter or conceal any copyright, trademark, service mark or other\r\n" +
"\t\t\tproprietary rights notices incorporated in or accompanying such content\r\n" +
"\t\t\tand the Service and you will not reproduce, modify, adapt, prepare\r\n" +
"\t\t\tderivative works based on, perform, display, publish, distribute,\r\n" +
"\t\t\ttransmit, broadcast, sell, license or otherwise exploit such content or\r\n" +
"\t\t\tthe Service. The Evdavan name and logo are trademarks of Evdavan and\r\n" +
"\t\t\tthus may not be copied, imitated or used in any other way wholly or\r\n" +
"\t\t\tpartially without the prior written permission from us. We hereby grant\r\n" +
"\t\t\tyou a limited, non-exclusive, non-transferable and revocable license to\r\n" +
"\t\t\tuse the Service. Upon termination of the Service, all licenses and other\r\n" +
"\t\t\trights granted to you in these Terms will immediately cease.</p>\r\n" +
"\r\n" +
"\t\t\t<p>We do not claim any ownership of any Content that you upload post,\r\n" +
"\t\t\ttransmit or make otherwise available on or through the Service. You\r\n" +
"\t\t\thereby grant us a non-exclusive, transferable, sub-licensable,\r\n" +
"\t\t\tworldwide, perpetual, fully paid up and royalty-free license to use, in\r\n" +
"\t\t\tany manner whatsoever, wholly or partially the Content that you upload,\r\n" +
"\t\t\tpost, transmit or otherwise make available on or through the Service.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You hereby represent and warrant that (i) you lawfully own the\r\n" +
"\t\t\tContent uploaded, posted, transmitted or otherwise&nbsp; made available\r\n" +
"\t\t\tby you on or through the Service or otherwise have the right to grant\r\n" +
"\t\t\tthe rights and licenses set forth in these Terms; (ii) the uploading,\r\n" +
"\t\t\tposting, transmitting or otherwise making available and use of your\r\n" +
"\t\t\tContent on or through the Service does not violate, misappropriate or\r\n" +
"\t\t\tinfringe on the rights of any third party, including, without\r\n" +
"\t\t\tlimitation, privacy rights, publicity rights, copyrights, trademark\r\n" +
"\t\t\tand/or other intellectual property rights; (iv) you have the legal right\r\n" +
"\t\t\tand capacity to enter into these Terms in your jurisdiction.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You agree and acknowledge that the Content on the Service is owned by\r\n" +
"\t\t\tor licensed to us, subject to any copyright and other intellectual\r\n" +
"\t\t\tproperty right under applicable laws and that the Content is provided to\r\n" +
"\t\t\tyou on and &ldquo;as is&rdquo; basis.</p>\r\n" +
"\r\n" +
"\t\t\t<p>The Service and the Content may contain links to links to third party\r\n" +
"\t\t\twebsites that are not owned or controlled by us. You hereby agree and\r\n" +
"\t\t\tacknowledge that we do not endorse or assume any responsibility for any\r\n" +
"\t\t\tsuch third party websites. If you access any third party website, you do\r\n" +
"\t\t\tso at your own risk and you agree that we shall have no liability\r\n" +
"\t\t\tarising from your access to or use of such third party websites.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>3. Contests</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p><em>General</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>Evdavan allows and enables you to organise and participate in photo\r\n" +
"\t\t\tcontests that may award prizes (hereinafter the &ldquo;<strong>Contest</strong>&rdquo;)\r\n" +
"\t\t\tto the individuals that submit the photo that scores the highest for a\r\n" +
"\t\t\tgiven Contest. Contests can be created by you on our website. Creation\r\n" +
"\t\t\tof Contests is free for non-business users but for a charge for business\r\n" +
"\t\t\tusers. We reserve the right to charge non-business users for the\r\n" +
"\t\t\tcreation of Contests.</p>\r\n" +
"\r\n" +
"\t\t\t<p>By uploading a photo to a particular Contest you automatically grant\r\n" +
"\t\t\tus a non-exclusive, transferable, sub-licensable, worldwide, perpetual,\r\n" +
"\t\t\tfully paid up and royalty-free license to use, in any manner whatsoever,\r\n" +
"\t\t\twholly or partially the photo that you upload.</p>\r\n" +
"\r\n" +
"\t\t\t<p>These Terms shall be applicable for all Contests. Specific rules,\r\n" +
"\t\t\tregulations and requirements for each particular Contest shall be\r\n" +
"\t\t\trespectively stated in the Evdavan application and shall be incorporated\r\n" +
"\t\t\tinto these Terms. By organising or participating in the Contest you\r\n" +
"\t\t\tfully and unconditionally agree to the specific Contests rules and these\r\n" +
"\t\t\tTerms.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Eligibility</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>The Contests are open to all individuals who are at least 13 years\r\n" +
"\t\t\told. Individuals under the age of 18 must have the consent or approval\r\n" +
"\t\t\tof their legal representative (i.e. parent or legal guardian) to\r\n" +
"\t\t\torganise or participate in a particular Contest. We assume the existence\r\n" +
"\t\t\tof such consent or approval.&nbsp;&nbsp;</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Organising the Contest</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>In order to organise a Contest you shall be required to have an\r\n" +
"\t\t\taccount and the Evdavan application. If you do not have an account you\r\n" +
"\t\t\tcan create an account on our website. If you do not have the\r\n" +
"\t\t\tapplication, you can download it from the App Store or Google Play. You\r\n" +
"\t\t\tcan also organise a Contest via our website.</p>\r\n" +
"\r\n" +
"\t\t\t<p><u>Instructions:</u></p>\r\n" +
"\r\n" +
"\t\t\t<p>In the Evdavan app:<br />\r\n" +
"\t\t\tGo to MENU &agrave; choose Create your own contest &agrave; create a\r\n" +
"\t\t\tname for the contest &agrave; mark the duration &agrave; add a short\r\n" +
"\t\t\tdescription of the contest &agrave; choose whether it is public or not\r\n" +
"\t\t\t&agrave; choose whether or not to notify your followers &agrave; hit the\r\n" +
"\t\t\tbutton and your contest is on.</p>\r\n" +
"\r\n" +
"\t\t\t<p>On the Evdavan website:<br />\r\n" +
"\t\t\tGo to <a href='http://www.evdavan.example'>www.evdavan.example</a> &agrave;\r\n" +
"\t\t\tchoose Create a contest &agrave; write down: organiser, name of the\r\n" +
"\t\t\tcontest, short description &agrave; hit the button &agrave; choose:\r\n" +
"\t\t\tduration, region, limits, add prizes, rules and logos, add notifications\r\n" +
"\t\t\t&agrave; hit the button, pay and your contest is on.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Entering into the Contest </em></p>\r\n" +
"\r\n" +
"\t\t\t<p>To enter into a Contest you are required to upload a photo. You may\r\n" +
"\t\t\tupload the photo to the Contest from your mobile device or tablet.\r\n" +
"\t\t\tPhotos cannot be uploaded via computer. You may enter the Contest as\r\n" +
"\t\t\tmany times as specified in the specific rules for the respective\r\n" +
"\t\t\tContest.</p>\r\n" +
"\r\n" +
"\t\t\t<p><u>Instructions:</u></p>\r\n" +
"\r\n" +
"\t\t\t<p>Choose a contest &agrave; read through the rules &agrave; choose a\r\n" +
"\t\t\tphoto from your photo album or make a new one &agrave; add a title of\r\n" +
"\t\t\tyour photo &agrave; hit the button and follow the three easy submitting\r\n" +
"\t\t\tsteps and you participate in the contest.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Refunds and Cancellation Policy</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>The organiser of a Contest is entitled to cancel the Contest. If the\r\n" +
"\t\t\tContest is cancelled at least 15 minutes before the opening time of the\r\n" +
"\t\t\tContest, then we shall refund the organiser of the Contest 100% of the\r\n" +
"\t\t\tContest registration fee. You agree and acknowledge that if the Contest\r\n" +
"\t\t\tis cancelled less than 15 minutes before the opening time of the Contest\r\n" +
"\t\t\tor at any other given time after the opening of the Contest, then the\r\n" +
"\t\t\torganiser is not entitled to any refunds whatsoever." +

			
			"\r\n\r\n" +
"\t\t\t<p><em>Photo Requirements</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>The requirements for the Content set forth in these Terms shall be\r\n" +
"\t\t\tapplied to the photos. The photos must at all times correspond to the\r\n" +
"\t\t\trequirements stated in these Terms.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Contest period</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>The Contest opens and ends on the date and time specified in the\r\n" +
"\t\t\tspecific rules for a specific Contest.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Voting</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>By entering into the Contests you are deemed to permit public voting\r\n" +
"\t\t\tin connection with your photo. Voting begins and ends on the date and\r\n" +
"\t\t\ttime specified in the specific rules for a specific Contest. You and\r\n" +
"\t\t\tother users can vote for and comment on their favourite photo during the\r\n" +
"\t\t\tvoting period via the Evdavan application by hitting the\r\n" +
"\t\t\t&ldquo;like&rdquo; button under the respective photo.&nbsp; We reserve\r\n" +
"\t\t\tthe right, in sole discretion, to maintain the integrity of the Contest,\r\n" +
"\t\t\tincluding the right to void votes for, but not limited to, the following\r\n" +
"\t\t\treasons: multiple votes from the same user from different IP addresses\r\n" +
"\t\t\tor from different email addresses; fraudulent votes; technical\r\n" +
"\t\t\tmalfunction of servers or internet connection; user(s) recanting their\r\n" +
"\t\t\town votes; technical or content upgrades that render votes incompatible\r\n" +
"\t\t\tor inconsistent; and inappropriate conduct in promoting votes.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Prizes</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>The organiser of the Contest may provide prizes to be awarded for a\r\n" +
"\t\t\tspecific Contest. A prize must be accepted as awarded, and the odds of\r\n" +
"\t\t\twinning are dependent upon the total number of eligible photos submitted\r\n" +
"\t\t\tto the Contest.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Determination of Winners</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>The photo will be judged based on a confidential algorithm. The\r\n" +
"\t\t\tindividual whose photo earns the highest overall score will win the\r\n" +
"\t\t\tprize for the specific Contest. Determination of the winner shall be\r\n" +
"\t\t\tcompleted immediately after the end of a specific Contest period.</p>\r\n" +
"\r\n" +
"\t\t\t<p>If you are determined as the winner, we will notify you by e-mail\r\n" +
"\t\t\tthereof. Potential winner is subject to verification by us. Our\r\n" +
"\t\t\tdecisions shall be final and binding in all matters related to the\r\n" +
"\t\t\tContest.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You agree and acknowledge that in order to be verified as a winner\r\n" +
"\t\t\tand receive the prize you may be required to submit further information\r\n" +
"\t\t\t(including personal information) to us and fulfil further requirements.\r\n" +
"\t\t\tFailure to submit the required information or failure to fulfil further\r\n" +
"\t\t\trequirements by the potential winner during the time period specified by\r\n" +
"\t\t\tus shall be deemed as a forfeiture of the prize. In the event the\r\n" +
"\t\t\tpotential winner is disqualified for whatever reason or forfeitures the\r\n" +
"\t\t\tprize, the prize shall not be awarded.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>4. Privacy</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p>The following sets forth the policies for the collection and use of\r\n" +
"\t\t\tpersonally identifiable information by us in connection with the\r\n" +
"\t\t\tprovision of the Service. We acknowledge that your personal information\r\n" +
"\t\t\tis important to you and we respect that importance and treat such\r\n" +
"\t\t\tpersonal information responsibly and in accordance with the applicable\r\n" +
"\t\t\tlaw. The following privacy policy shall explain the types of information\r\n" +
"\t\t\twe collect from you, how we use this information and with whom and for\r\n" +
"\t\t\twhat purposes we share or disclose to the information and how you can\r\n" +
"\t\t\tcontact us with regard to the collection and use of such information.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Collection and Use</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>To a certain extent, we do not require that you create an account or\r\n" +
"\t\t\tregister in order to view our website or use the Services and view other\r\n" +
"\t\t\tusers&rsquo; comments or Content. Creation of an account and\r\n" +
"\t\t\tregistration is required to use the Evdavan application and to use the\r\n" +
"\t\t\tService fully (including organising Contests, participating in voting\r\n" +
"\t\t\tand submitting photos to Contests). You may have the opportunity to\r\n" +
"\t\t\taccess or interact with our Service through third party social\r\n" +
"\t\t\tnetworking websites and products such as Facebook and Twitter among\r\n" +
"\t\t\tothers thus your information may be shared with those third party\r\n" +
"\t\t\twebsites and products and those third party websites and products may\r\n" +
"\t\t\tshare your information with us. We may collect information about you\r\n" +
"\t\t\twhen you create an account and register with us through our Service,\r\n" +
"\t\t\twhen you visit our websites, when you use the Service and any time you\r\n" +
"\t\t\tprovide information to us. We are and shall remain the owner of the\r\n" +
"\t\t\tinformation collected through our website and Service. We may combine\r\n" +
"\t\t\tinformation about you that we have with information we obtain from\r\n" +
"\t\t\tbusiness partners or other third parties.</p>\r\n" +
"\r\n" +
"\t\t\t<p>We may collect non-personally-identifying information about your use\r\n" +
"\t\t\tof our website and Service even if you do not register with us. We may\r\n" +
"\t\t\tcollect your IP address, cookie information (when you access or use the\r\n" +
"\t\t\tService, we may use cookies and similar technologies to collect\r\n" +
"\t\t\tinformation about how you use our website and Service), browser\r\n" +
"\t\t\tinformation, page visitation history, crash diagnostic reports, device\r\n" +
"\t\t\tinformation, computer information, usage pattern information, operating\r\n" +
"\t\t\tsystem information, location information, timestamp information and any\r\n" +
"\t\t\tother anonymous information about the nature and frequency of your use\r\n" +
"\t\t\tof our websites and Service.</p>\r\n" +
"\r\n" +
"\t\t\t<p>We do not collect, record, share, disclose or in any other way\r\n" +
"\t\t\tprocess any data regarding users&rsquo; credit cards. We do not assume\r\n" +
"\t\t\tany responsibility or liability in relation to the processing of credit\r\n" +
"\t\t\tcard data. You agree and acknowledge that the processing of credit card\r\n" +
"\t\t\tdata and responsibility and liability related to or arising out of such\r\n" +
"\t\t\tprocessing relies on Moneybookers (www.moneybookers.com).</p>\r\n" +
"\r\n" +
"\t\t\tWe do not collect, record, share, disclose or in any other way process\r\n" +
"\t\t\tany data regarding users’ credit cards. We do not assume any\r\n" +
"\t\t\tresponsibility or liability in relation to the processing of credit card\r\n" +
"\t\t\tdata. You agree and acknowledge that the processing of credit card data\r\n" +
"\t\t\tand responsibility and liability related to or arising out of such\r\n" +
"\t\t\tprocessing relies on providing company (payment gateway).\r\n" +
"\r\n" +
"\t\t\t<p><em>Creation of Account and Registration</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>In order to participate in certain features of our Service (e.g.\r\n" +
"\t\t\tContests), we may request certain personally identifiable information\r\n" +
"\t\t\tfrom you (hereinafter &quot;<strong>Personally Identifiable Information</strong>&quot;)\r\n" +
"\t\t\tupon registration and require you to create a user name and password. In\r\n" +
"\t\t\torder to register, you may be required to give certain contact\r\n" +
"\t\t\tinformation (such as name and email address). The registration form may\r\n" +
"\t\t\talso request certain information related to your use of other websites\r\n" +
"\t\t\tand Service. We may use Personally Identifiable Information for\r\n" +
"\t\t\tmarketing purposes or to contact you about our events, website and\r\n" +
"\t\t\tService. You hereby expressly agree and acknowledge that we may transfer\r\n" +
"\t\t\tsuch Personally Identifiable Information to the business users of the\r\n" +
"\t\t\tService that have registered with us.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Sharing and Disclosure of Information</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>We do not share or disclose your Personally Identifiable Information\r\n" +
"\t\t\twith third parties except when we have your permission, or under the\r\n" +
"\t\t\tfollowing circumstances: we may share and disclose your Personally\r\n" +
"\t\t\tIdentifiable Information to the business users of the Service that have\r\n" +
"\t\t\tregistered with us. We may provide non-personal information to third\r\n" +
"\t\t\tparties</p>\r\n" +
"\r\n" +
"\t\t\t<p>We may use both Personally Identifiable Information and non-personal\r\n" +
"\t\t\tinformation to improve the quality and design of the websites and the\r\n" +
"\t\t\tService and to create new features, promotions, functionality and\r\n" +
"\t\t\tservices by storing, tracking and analysing your preferences and trends.</p>\r\n" +
"\r\n" +
"\t\t\t<p>We reserve the right to disclose Personally Identifiable Information\r\n" +
"\t\t\tand non-personal information with third parties as and to the extent\r\n" +
"\t\t\trequired by applicable law.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You acknowledge that in the event we go through a business\r\n" +
"\t\t\ttransaction including, without limitation, a merger, acquisition by\r\n" +
"\t\t\tanother company, or sale of all or a substantial portion of our assets,\r\n" +
"\t\t\tPersonally Identifiable Information and non-personal information may be\r\n" +
"\t\t\tamong the assets transferred.</p>\r\n" +
"\r\n" +
"\t\t\t<p>Our websites and Service may allow you to chat, comment or\r\n" +
"\t\t\tparticipate in online forums and Contests and thus may provide you with\r\n" +
"\t\t\tthe opportunity to provide us with the Content. You agree and\r\n" +
"\t\t\tacknowledge that any Personally Identifiable Information that you\r\n" +
"\t\t\tdisclose in your Content is not subject to this privacy policy and may\r\n" +
"\t\t\tbecome publicly available and may be seen by persons not related to or\r\n" +
"\t\t\tcontrolled by us.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Confidentiality and Security</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>We adhere to the generally accepted industry standards to protect the\r\n" +
"\t\t\tPersonally Identifiable Information submitted to us. You agree and\r\n" +
"\t\t\tacknowledge the Internet may be subject to breaches of security and that\r\n" +
"\t\t\tthe submission of Content or other information and the transmission over\r\n" +
"\t\t\tthe Internet may not be secure. We strive to use acceptable means to\r\n" +
"\t\t\tprotect your Personally Identifiable Information, however we cannot\r\n" +
"\t\t\tguarantee its absolute security.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>How to Contact us</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>If you have any questions or comments with regard to our privacy\r\n" +
"\t\t\tpolicy, please contact us:</p>\r\n" +
"\r\n" +
"\t\t\t<p>Evdavan O&Uuml;<br />\r\n" +
"\t\t\tExample Street 1, Example City 00000<br />\r\n" +
"\t\t\tEstonia<br />\r\n" +
"\t\t\te-mail: support@evdavan.example</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>5. Disclaimer of Warranties</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p>You hereby agree and acknowledge that you access and use the Service\r\n" +
"\t\t\tand the Content (including the content owned or licensed by us) at your\r\n" +
"\t\t\town risk. The Service and the Content (including the content owned or\r\n" +
"\t\t\tlicensed by us) is provided to you on an &ldquo;as is&rdquo; basis\r\n" +
"\t\t\twithout any express or implied warranties including, without limitation,\r\n" +
"\t\t\tthe warranties of merchantability, fitness for a particular purpose,\r\n" +
"\t\t\tnon-infringement, system integration and freedom from computer viruses.\r\n" +
"\t\t\tTo the fullest extent permitted by applicable laws, neither we nor our\r\n" +
"\t\t\taffiliates, employees, managers, officers or agents make any express or\r\n" +
"\t\t\timplied representations or warranties of any kind as to: (i) the\r\n" +
"\t\t\tService; (ii) the content owned or licensed by us; (iii) the Content;\r\n" +
"\t\t\t(iv) security of the transmission of information to Evdavan or on or\r\n" +
"\t\t\tthrough the Service.</p>\r\n" +
"\r\n" +
"\t\t\t<p>In addition, we (including our affiliates, employees, managers,\r\n" +
"\t\t\tofficers or agents) do not give any express or implied representations\r\n" +
"\t\t\tor warranties that: (i) the Service will be error-free or uninterrupted;\r\n" +
"\t\t\t(ii) defects will be corrected; (iii) the Service will be free from any\r\n" +
"\t\t\tharmful components including, without limitation, viruses; (iv) the push\r\n" +
"\t\t\tnotifications will be delivered to the recipients; (v) the information\r\n" +
"\t\t\ton the Service is complete, accurate and useful; (vi) your use of the\r\n" +
"\t\t\tService is lawful in any particular jurisdiction; and we expressly\r\n" +
"\t\t\tdisclaim all such warranties. Applicable law in some jurisdictions may\r\n" +
"\t\t\tlimit or may not allow the disclaimer of such warranties, thus the above\r\n" +
"\t\t\tdisclaimer may not apply to you to the extent such jurisdiction&rsquo;s\r\n" +
"\t\t\tlaw is applicable to you and these Terms.</p>\r\n" +
"\r\n" +
"\t\t\t<p>We expressly disclaim any responsibility for the actions, content,\r\n" +
"\t\t\tinformation or data of third parties and you hereby release us from any\r\n" +
"\t\t\tclaims and damages (including direct and indirect, loss of profit,\r\n" +
"\t\t\tconsequential or punitive damages) arising out of or in connection with\r\n" +
"\t\t\tany claim you have against such third parties. Also, we expressly\r\n" +
"\t\t\tdisclaim any responsibility or liability to any person or entity for any\r\n" +
"\t\t\tloss, damage (including direct and indirect, loss of profit,\r\n" +
"\t\t\tconsequential or punitive damages), injury, claim, liability or any\r\n" +
"\t\t\tother cause based upon or resulting from the Content (including the\r\n" +
"\t\t\tcontent owned or licensed by us). Applicable law in some jurisdictions\r\n" +
"\t\t\tmay limit or may not allow the disclaimer of such limitation or\r\n" +
"\t\t\texclusion of liability, thus the above disclaimer may not apply to you\r\n" +
"\t\t\tto the extent such jurisdiction&rsquo;s law is applicable to you and\r\n" +
"\t\t\tthese Terms. In any case, our liability shall be limited to the fullest\r\n" +
"\t\t\textent permitted by applicable laws.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>6. Limitation of Liability</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p>Under no circumstances will we be liable to you for any loss or\r\n" +
"\t\t\tdamages of any kind (including direct and indirect, loss of profit,\r\n" +
"\t\t\tconsequential or punitive damages) that are directly or indirectly\r\n" +
"\t\t\trelated to: (i) the Service; (ii) the Content (including the content\r\n" +
"\t\t\towned or licensed by us); (iii) your use or inability to use or the\r\n" +
"\t\t\tperformance of the Service or any errors or omissions in the operation\r\n" +
"\t\t\tof the Service; (iv) any action taken in connection with copyright or\r\n" +
"\t\t\tother intellectual property owners; (v) any damage to any user&rsquo;s\r\n" +
"\t\t\tcomputer, mobile device or other equipment or technology including,\r\n" +
"\t\t\twithout limitation, damage from any security breach or from any viruses\r\n" +
"\t\t\tor the like, interruption, defect, delay in transmission, computer or\r\n" +
"\t\t\tnetwork failure or any other technical or other malfunction, including,\r\n" +
"\t\t\twithout limitation, damages for lost profits, loss of data, indirect or\r\n" +
"\t\t\tconsequential damages, even if deemed foreseeable or even if we were\r\n" +
"\t\t\tadvised of or should have known of the possibility of such damages,\r\n" +
"\t\t\tincluding whether caused wholly or partially by negligence, force\r\n" +
"\t\t\tmajeure, telecommunications failure. In no event will we be liable to\r\n" +
"\t\t\tyou for or anyone else for loss, damage or injury (including, without\r\n" +
"\t\t\tlimitation, death or personal injury. Applicable law in some\r\n" +
"\t\t\tjurisdictions may limit or may not allow such limitation or exclusion of\r\n" +
"\t\t\tliability, thus the above limitation may not apply to you to the extent\r\n" +
"\t\t\tsuch jurisdiction&rsquo;s law is applicable to you and these Terms. Our\r\n" +
"\t\t\tliability shall be limited to the fullest extent permitted by applicable\r\n" +
"\t\t\tlaws.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>7. Indemnification</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p>You (and also any third party for whom you operate an account or\r\n" +
"\t\t\tactivity on the Service) agree to defend us, indemnify us and hold us\r\n" +
"\t\t\tharmless from and against any claims, liabilities, damages, losses, and\r\n" +
"\t\t\texpenses, including without limitation, reasonable attorney&#39;s fees\r\n" +
"\t\t\tand costs, arising out of or in connection with (i) your Content or your\r\n" +
"\t\t\taccess to or use of the Service; (ii) your breach or alleged breach of\r\n" +
"\t\t\tthese Terms; (iii) your breach of any third party right, including\r\n" +
"\t\t\twithout limitation, any intellectual property right, confidentiality,\r\n" +
"\t\t\tproperty or privacy right; (iv) your breach of any applicable laws,\r\n" +
"\t\t\trules, regulations. You will cooperate as fully required by us in the\r\n" +
"\t\t\tdefence of any claim. We reserve the right to assume the exclusive\r\n" +
"\t\t\tdefence and control of any matter subject to indemnification by you, and\r\n" +
"\t\t\tyou will not in any event settle any claim without the prior written\r\n" +
"\t\t\tconsent of us.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>8. Governing Law and Settlement of Disputes</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p>These Terms shall be governed by and construed in accordance with the\r\n" +
"\t\t\tsubstantive and procedural laws of the Republic of Estonia, without\r\n" +
"\t\t\treference to its principles of conflicts of laws.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You hereby irrevocably consent to the exclusive jurisdiction and\r\n" +
"\t\t\tvenue of Harju County Court in Tallinn, the Republic of Estonia in\r\n" +
"\t\t\tconnection with any action or proceeding arising out of or related to\r\n" +
"\t\t\tthese Terms and unconditionally agree that all claims with respect to\r\n" +
"\t\t\tany such suit, action or proceeding will be heard and determined by\r\n" +
"\t\t\tHarju County Court in Tallinn, the Republic of Estonia.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>9. Miscellaneous</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Assignment</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>These Terms are personal to you. These Terms, any rights and\r\n" +
"\t\t\tobligations arising out of or in connection to these Terms and any\r\n" +
"\t\t\tlicenses granted hereunder, may not be assigned, delegated or in any\r\n" +
"\t\t\tother way transferred, sub-licensed or sub-contracted by you to any\r\n" +
"\t\t\tthird persons without the prior written consent from us, but may be\r\n" +
"\t\t\tassigned delegated or in any other way transferred, sub-licensed or\r\n" +
"\t\t\tsub-contracted by us without your consent. Any purported assignment,\r\n" +
"\t\t\tdelegation of transfer by you without the prior written consent from us\r\n" +
"\t\t\tshall be null and void.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Entire Agreement</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>These Terms constitute the whole and entire agreement between you and\r\n" +
"\t\t\tEvdavan and supersede any previous arrangement, understanding or\r\n" +
"\t\t\tagreement between us relating to the subject matter these Terms. You\r\n" +
"\t\t\thereby warrant that by agreeing to these Terms you do not rely on any\r\n" +
"\t\t\tstatement, representation, assurance or warranty of any person other\r\n" +
"\t\t\tthan as expressly set out in these Terms.&nbsp;</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Severance</em></p>\r\n" +
"\r\n" +
"\t\t\t<p><u>If any provision of these Terms is found by any court or other\r\n" +
"\t\t\tauthority of competent jurisdiction to be invalid, illegal or\r\n" +
"\t\t\tunenforceable, that provision or part-provision shall, to the extent\r\n" +
"\t\t\trequired, be deemed not to form part of this agreement, and the validity\r\n" +
"\t\t\tand enforceability of the other provisions of these Terms shall not be\r\n" +
"\t\t\taffected and the remaining provisions shall continue to be in full force\r\n" +
"\t\t\tand effect</u>. If a provision of these Terms is found illegal, invalid\r\n" +
"\t\t\tor unenforceable, the provision shall apply with the minimum\r\n" +
"\t\t\tmodification necessary to make it legal, valid and enforceable.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Confidentiality</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>You agree and acknowledge that any Content will be non-confidential\r\n" +
"\t\t\tand non-proprietary and we will not be liable for any use or disclosure\r\n" +
"\t\t\tof the Content. You acknowledge and agree that your relationship with us\r\n" +
"\t\t\tis not a confidential or other type of special relationship, and that\r\n" +
"\t\t\tyour decision to submit any Content does not place us in a position that\r\n" +
"\t\t\tis any different from the position held by the members of the general\r\n" +
"\t\t\tpublic, including with regard to your Content. None of your Content will\r\n" +
"\t\t\tbe subject to any obligation of confidence on the part of us, and we\r\n" +
"\t\t\tshall not be liable for any use or disclosure of any Content you\r\n" +
"\t\t\tprovide.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Prevailing Language</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>To the extent any translated version of these Terms conflicts with\r\n" +
"\t\t\tthe English version, the English version prevails.</p>" +



			
			
"\r\n</body></html>","<html><head><meta name='format-detection' content='telephone=no'></head><body bgcolor='#000000'  text='white' style='font-family:helvetica;'>" +
			
			"\r\n" +
"<br>\r\n" +
"\t\t\t<h3>EVDAVAN</h3>\r\n" +
"\r\n" +
"\t\t\t<p><strong>TERMS OF USE</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p><em>effective on </em><em>31st</em><em> of </em><em>May</em><em> 2013</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>By accessing or using the Evdavan website (<a href='http://www.evdavan.example'>www.evdavan.example</a>), the Evdavan mobile\r\n" +
"\t\t\tapplication or any other applications, products or services provided by\r\n" +
"\t\t\tEvdavan (hereinafter collectively the &ldquo;<strong>Service</strong>&rdquo;)\r\n" +
"\t\t\tyou agree to be bound by these terms of use (hereinafter the &ldquo;<strong>Terms</strong>&rdquo;).\r\n" +
"\t\t\tIf you do not agree to the Terms, do not access or use the Service.</p>\r\n" +
"\r\n" +
"\t\t\t<p>Evdavan (hereinafter &ldquo;<strong>we</strong>&rdquo; or &ldquo;<strong>us</strong>&rdquo;\r\n" +
"\t\t\tor &ldquo;<strong>our</strong>&rdquo;) reserves the right in its sole\r\n" +
"\t\t\tdiscretion to amend, modify or update these Terms from time to time with\r\n" +
"\t\t\tor without giving prior notice to you. You agree and acknowledge that\r\n" +
"\t\t\tyou are deemed to have been notified of the amendment, modification or\r\n" +
"\t\t\tupdate of the Terms once we have posted them on our website and that\r\n" +
"\t\t\tyour continued use of the Service after any amendment, modification or\r\n" +
"\t\t\tupdate of the Terms shall constitute your acceptance of such Terms.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>1. Use of Service</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Users and accounts</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>We grant you permission to access and use the Service provided that\r\n" +
"\t\t\tyou are at least 13 years old and you use the Service solely for your\r\n" +
"\t\t\tpersonal and non-commercial use. We reserve the right to provide you the\r\n" +
"\t\t\tService for commercial use. You agree that in such event you may be\r\n" +
"\t\t\trequired to agree to specific terms (e.g. Business Terms of Use).</p>\r\n" +
"\r\n" +
"\t\t\t<p>Users under the age of 18 must have the consent or approval of their\r\n" +
"\t\t\tlegal representative (i.e. parent or legal guardian) to access and use\r\n" +
"\t\t\tthe Service. We assume the existence of such consent or approval. In\r\n" +
"\t\t\torder to access and use the Service you will have to create an account.\r\n" +
"\t\t\tYou are not allowed to use another user&rsquo;s account without the\r\n" +
"\t\t\tpermission of the other user. When creating an account you are obligated\r\n" +
"\t\t\tto provide accurate and complete information. If you create an account\r\n" +
"\t\t\tyou are responsible for maintaining the confidentiality of your member\r\n" +
"\t\t\tidentification and password information and for restricting access to\r\n" +
"\t\t\tyour computer. You agree to be solely responsible for all activities\r\n" +
"\t\t\tthat occur on your account.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You may have the possibility to access, use and interact with the\r\n" +
"\t\t\tService through third party social networking websites and products such\r\n" +
"\t\t\tas Facebook, Twitter or others.</p>\r\n" +
"\r\n" +
"\t\t\t<p>If you wish to access and use the Service for commercial purposes you\r\n" +
"\t\t\tare required to create a business account and agree to our Business\r\n" +
"\t\t\tTerms of Use.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>User conduct and User Content</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>By accessing or using the Service you represent and warrant that your\r\n" +
"\t\t\tactivities are lawful in every jurisdiction where you access or use the\r\n" +
"\t\t\tService.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You may not use the Service for any illegal or unauthorised purpose.\r\n" +
"\t\t\tYou agree to comply with all laws, rules and regulations applicable to\r\n" +
"\t\t\tyour use of the Service and your content (i.e. any data, text, files,\r\n" +
"\t\t\tinformation, graphics, photos, applications, comments and other content\r\n" +
"\t\t\tor materials; hereinafter collectively &ldquo;<strong>Content</strong>&rdquo;)\r\n" +
"\t\t\tincluding without limitation to copyright laws. You agree not to use the\r\n" +
"\t\t\tService in any manner that might interfere with the rights of third\r\n" +
"\t\t\tparties and you agree not to engage into any activity that might\r\n" +
"\t\t\tcompromise the security of the Service, render the Service inaccessible\r\n" +
"\t\t\tto other users or in any other way disrupt, interfere with or cause\r\n" +
"\t\t\tdamage to the Service or any Content posted therein.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You agree to adhere to generally accepted rules of etiquette and\r\n" +
"\t\t\tstandards of behaviour. You may not upload, post, transmit or otherwise\r\n" +
"\t\t\tmake available through the Service any Content which (i) is violent,\r\n" +
"\t\t\thateful, nude, partially nude, sexually explicit, pornographic,\r\n" +
"\t\t\tdiscriminatory, defamatory, unlawful, or infringing (including\r\n" +
"\t\t\tinfringing any patent, copyright, trademark, trade secret or any other\r\n" +
"\t\t\tintellectual property right); (ii) breaches a duty of confidentiality by\r\n" +
"\t\t\twhich you are bound due to a contractual relationship; (iii) a\r\n" +
"\t\t\treasonable person would consider to be abusive, harassing, threatening,\r\n" +
"\t\t\tharmful (including harmful for children), vulgar, violent,\r\n" +
"\t\t\tdiscriminatory or in any other way objectionable or offensive; (iv)\r\n" +
"\t\t\tviolates or encourages others to violate any applicable laws, rules or\r\n" +
"\t\t\tregulations; (v) contains viruses, worms or any other similar harmful\r\n" +
"\t\t\tprogramming routines. You shall remain solely responsible for your\r\n" +
"\t\t\tconduct and any Content that you upload, post, transmit or otherwise\r\n" +
"\t\t\tmake available through the Service.</p>\r\n" +
"\r\n" +
"\t\t\t<p>We are not obligated to accept, display, review, monitor, edit or\r\n" +
"\t\t\tmaintain any Content. You agree and acknowledge that you do not rely on\r\n" +
"\t\t\tus to monitor or edit the Content and that the Service may contain\r\n" +
"\t\t\tContent which you might find offensive. You hereby waive any and all\r\n" +
"\t\t\tclaims and objections that you might have against us with respect to\r\n" +
"\t\t\tviewing such Content.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Removal or Deletion of Content and Accounts</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>We reserve the right to remove, edit, block or delete any Content or\r\n" +
"\t\t\taccounts from the Service without prior notice for any reason whatsoever\r\n" +
"\t\t\tat any time. We may, but have no obligation to remove, edit, block or\r\n" +
"\t\t\tdelete any Content or account which we determine in our sole discretion\r\n" +
"\t\t\tviolates these Terms.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Use of Service</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>Although it is in our best intention for the Service to be available\r\n" +
"\t\t\tas much as possible, there will be occasions when the Service may be\r\n" +
"\t\t\tinterrupted, including, without limitation, for scheduled maintenance or\r\n" +
"\t\t\tupgrades, for emergency repairs, or due to failure of telecommunications\r\n" +
"\t\t\tlinks and/or equipment. We assume no liability for any modification,\r\n" +
"\t\t\tsuspension, or discontinuation of the Services, or the loss of any\r\n" +
"\t\t\tContent.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Modification or Termination of Service</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>We reserve the right to modify or terminate the Service or your\r\n" +
"\t\t\taccess to the Service without prior notice for any reason whatsoever at\r\n" +
"\t\t\tany time. If you wish to deactivate or delete your account, send a\r\n" +
"\t\t\trespective request to our e-mail address <a\r\n" +
"\t\t\t\thref='mailto:support@evdavan.example'>support@evdavan.example</a> and we shall\r\n" +
"\t\t\tdeactivate or delete your account.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You agree and acknowledge that upon termination of the Service either\r\n" +
"\t\t\tby you or by us the Content uploaded, posted, transmitted or otherwise\r\n" +
"\t\t\tmade available through the Service by you shall no longer be accessible\r\n" +
"\t\t\tthrough your account, but nonetheless such Content may persist, appear\r\n" +
"\t\t\tand be accessible to others within the Service.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>2. Copyright and Licenses</strong></p>\r\n" +
"\r\n" +
"\t\t\tBy agreeing to these Terms you agree to the terms and conditions of the\r\n" +
"\t\t\tEnd-User License Agreement (<a href='http://www.evdavan.example/www/index.php/en/site/page?view=eula'>EULA</a>).\r\n" +
"\r\n" +
"\t\t\t<p>The Service contains content owned or licensed by us. You agree and\r\n" +
"\t\t\tacknowledge that such content is protected by copyright, trademark,\r\n" +
"\t\t\tpatent, trade secret and other laws, and, as between you and us, we own\r\n" +
"\t\t\tand retain all rights in such content and the Service. You shall not\r\n" +
"\t\t\tremove, alter or conceal any copyright, trademark, service mark or other\r\n" +
"\t\t\tproprietary rights notices incorporated in or accompanying such content\r\n" +
"\t\t\tand the Service and you will not reproduce, modify, adapt, prepare\r\n" +
"\t\t\tderivative works based on, perform, display, publish, distribute,\r\n" +
"\t\t\ttransmit, broadcast, sell, license or otherwise exploit such content or\r\n" +
"\t\t\tthe Service. The Evdavan name and logo are trademarks of Evdavan and\r\n" +
"\t\t\tthus may not be copied, imitated or used in any other way wholly or\r\n" +
"\t\t\tpartially without the prior written permission from us. We hereby grant\r\n" +
"\t\t\tyou a limited, non-exclusive, non-transferable and revocable license to\r\n" +
"\t\t\tuse the Service. Upon termination of the Service, all licenses and other\r\n" +
"\t\t\trights granted to you in these Terms will immediately cease.</p>\r\n" +
"\r\n" +
"\t\t\t<p>We do not claim any ownership of any Content that you upload post,\r\n" +
"\t\t\ttransmit or make otherwise available on or through the Service. You\r\n" +
"\t\t\thereby grant us a non-exclusive, transferable, sub-licensable,\r\n" +
"\t\t\tworldwide, perpetual, fully paid up and royalty-free license to use, in\r\n" +
"\t\t\tany manner whatsoever, wholly or partially the Content that you upload,\r\n" +
"\t\t\tpost, transmit or otherwise make available on or through the Service.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You hereby represent and warrant that (i) you lawfully own the\r\n" +
"\t\t\tContent uploaded, posted, transmitted or otherwise&nbsp; made available\r\n" +
"\t\t\tby you on or through the Service or otherwise have the right to grant\r\n" +
"\t\t\tthe rights and licenses set forth in these Terms; (ii) the uploading,\r\n" +
"\t\t\tposting, transmitting or otherwise making available and use of your\r\n" +
"\t\t\tContent on or through the Service does not violate, misappropriate or\r\n" +
"\t\t\tinfringe on the rights of any third party, including, without\r\n" +
"\t\t\tlimitation, privacy rights, publicity rights, copyrights, trademark\r\n" +
"\t\t\tand/or other intellectual property rights; (iv) you have the legal right\r\n" +
"\t\t\tand capacity to enter into these Terms in your jurisdiction.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You agree and acknowledge that the Content on the Service is owned by\r\n" +
"\t\t\tor licensed to us, subject to any copyright and other intellectual\r\n" +
"\t\t\tproperty right under applicable laws and that the Content is provided to\r\n" +
"\t\t\tyou on and &ldquo;as is&rdquo; basis.</p>\r\n" +
"\r\n" +
"\t\t\t<p>The Service and the Content may contain links to links to third party\r\n" +
"\t\t\twebsites that are not owned or controlled by us. You hereby agree and\r\n" +
"\t\t\tacknowledge that we do not endorse or assume any responsibility for any\r\n" +
"\t\t\tsuch third party websites. If you access any third party website, you do\r\n" +
"\t\t\tso at your own risk and you agree that we shall have no liability\r\n" +
"\t\t\tarising from your access to or use of such third party websites.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>3. Contests</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p><em>General</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>Evdavan allows and enables you to organise and participate in photo\r\n" +
"\t\t\tcontests that may award prizes (hereinafter the &ldquo;<strong>Contest</strong>&rdquo;)\r\n" +
"\t\t\tto the individuals that submit the photo that scores the highest for a\r\n" +
"\t\t\tgiven Contest. Contests can be created by you on our website. Creation\r\n" +
"\t\t\tof Contests is free for non-business users but for a charge for business\r\n" +
"\t\t\tusers. We reserve the right to charge non-business users for the\r\n" +
"\t\t\tcreation of Contests.</p>\r\n" +
"\r\n" +
"\t\t\t<p>By uploading a photo to a particular Contest you automatically grant\r\n" +
"\t\t\tus a non-exclusive, transferable, sub-licensable, worldwide, perpetual,\r\n" +
"\t\t\tfully paid up and royalty-free license to use, in any manner whatsoever,\r\n" +
"\t\t\twholly or partially the photo that you upload.</p>\r\n" +
"\r\n" +
"\t\t\t<p>These Terms shall be applicable for all Contests. Specific rules,\r\n" +
"\t\t\tregulations and requirements for each particular Contest shall be\r\n" +
"\t\t\trespectively stated in the Evdavan application and shall be incorporated\r\n" +
"\t\t\tinto these Terms. By organising or participating in the Contest you\r\n" +
"\t\t\tfully and unconditionally agree to the specific Contests rules and these\r\n" +
"\t\t\tTerms.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Eligibility</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>The Contests are open to all individuals who are at least 13 years\r\n" +
"\t\t\told. Individuals under the age of 18 must have the consent or approval\r\n" +
"\t\t\tof their legal representative (i.e. parent or legal guardian) to\r\n" +
"\t\t\torganise or participate in a particular Contest. We assume the existence\r\n" +
"\t\t\tof such consent or approval.&nbsp;&nbsp;</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Organising the Contest</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>In order to organise a Contest you shall be required to have an\r\n" +
"\t\t\taccount and the Evdavan application. If you do not have an account you\r\n" +
"\t\t\tcan create an account on our website. If you do not have the\r\n" +
"\t\t\tapplication, you can download it from the App Store or Google Play. You\r\n" +
"\t\t\tcan also organise a Contest via our website.</p>\r\n" +
"\r\n" +
"\t\t\t<p><u>Instructions:</u></p>\r\n" +
"\r\n" +
"\t\t\t<p>In the Evdavan app:<br />\r\n" +
"\t\t\tGo to MENU &agrave; choose Create your own contest &agrave; create a\r\n" +
"\t\t\tname for the contest &agrave; mark the duration &agrave; add a short\r\n" +
"\t\t\tdescription of the contest &agrave; choose whether it is public or not\r\n" +
"\t\t\t&agrave; choose whether or not to notify your followers &agrave; hit the\r\n" +
"\t\t\tbutton and your contest is on.</p>\r\n" +
"\r\n" +
"\t\t\t<p>On the Evdavan website:<br />\r\n" +
"\t\t\tGo to <a href='http://www.evdavan.example'>www.evdavan.example</a> &agrave;\r\n" +
"\t\t\tchoose Create a contest &agrave; write down: organiser, name of the\r\n" +
"\t\t\tcontest, short description &agrave; hit the button &agrave; choose:\r\n" +
"\t\t\tduration, region, limits, add prizes, rules and logos, add notifications\r\n" +
"\t\t\t&agrave; hit the button, pay and your contest is on.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Entering into the Contest </em></p>\r\n" +
"\r\n" +
"\t\t\t<p>To enter into a Contest you are required to upload a photo. You may\r\n" +
"\t\t\tupload the photo to the Contest from your mobile device or tablet.\r\n" +
"\t\t\tPhotos cannot be uploaded via computer. You may enter the Contest as\r\n" +
"\t\t\tmany times as specified in the specific rules for the respective\r\n" +
"\t\t\tContest.</p>\r\n" +
"\r\n" +
"\t\t\t<p><u>Instructions:</u></p>\r\n" +
"\r\n" +
"\t\t\t<p>Choose a contest &agrave; read through the rules &agrave; choose a\r\n" +
"\t\t\tphoto from your photo album or make a new one &agrave; add a title of\r\n" +
"\t\t\tyour photo &agrave; hit the button and follow the three easy submitting\r\n" +
"\t\t\tsteps and you participate in the contest.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Refunds and Cancellation Policy</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>The organiser of a Contest is entitled to cancel the Contest. If the\r\n" +
"\t\t\tContest is cancelled at least 15 minutes before the opening time of the\r\n" +
"\t\t\tContest, then we shall refund the organiser of the Contest 100% of the\r\n" +
"\t\t\tContest registration fee. You agree and acknowledge that if the Contest\r\n" +
"\t\t\tis cancelled less than 15 minutes before the opening time of the Contest\r\n" +
"\t\t\tor at any other given time after the opening of the Contest, then the\r\n" +
"\t\t\torganiser is not entitled to any refunds whatsoever." +

			
			"\r\n\r\n" +
"\t\t\t<p><em>Photo Requirements</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>The requirements for the Content set forth in these Terms shall be\r\n" +
"\t\t\tapplied to the photos. The photos must at all times correspond to the\r\n" +
"\t\t\trequirements stated in these Terms.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Contest period</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>The Contest opens and ends on the date and time specified in the\r\n" +
"\t\t\tspecific rules for a specific Contest.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Voting</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>By entering into the Contests you are deemed to permit public voting\r\n" +
"\t\t\tin connection with your photo. Voting begins and ends on the date and\r\n" +
"\t\t\ttime specified in the specific rules for a specific Contest. You and\r\n" +
"\t\t\tother users can vote for and comment on their favourite photo during the\r\n" +
"\t\t\tvoting period via the Evdavan application by hitting the\r\n" +
"\t\t\t&ldquo;like&rdquo; button under the respective photo.&nbsp; We reserve\r\n" +
"\t\t\tthe right, in sole discretion, to maintain the integrity of the Contest,\r\n" +
"\t\t\tincluding the right to void votes for, but not limited to, the following\r\n" +
"\t\t\treasons: multiple votes from the same user from different IP addresses\r\n" +
"\t\t\tor from different email addresses; fraudulent votes; technical\r\n" +
"\t\t\tmalfunction of servers or internet connection; user(s) recanting their\r\n" +
"\t\t\town votes; technical or content upgrades that render votes incompatible\r\n" +
"\t\t\tor inconsistent; and inappropriate conduct in promoting votes.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Prizes</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>The organiser of the Contest may provide prizes to be awarded for a\r\n" +
"\t\t\tspecific Contest. A prize must be accepted as awarded, and the odds of\r\n" +
"\t\t\twinning are dependent upon the total number of eligible photos submitted\r\n" +
"\t\t\tto the Contest.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Determination of Winners</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>The photo will be judged based on a confidential algorithm. The\r\n" +
"\t\t\tindividual whose photo earns the highest overall score will win the\r\n" +
"\t\t\tprize for the specific Contest. Determination of the winner shall be\r\n" +
"\t\t\tcompleted immediately after the end of a specific Contest period.</p>\r\n" +
"\r\n" +
"\t\t\t<p>If you are determined as the winner, we will notify you by e-mail\r\n" +
"\t\t\tthereof. Potential winner is subject to verification by us. Our\r\n" +
"\t\t\tdecisions shall be final and binding in all matters related to the\r\n" +
"\t\t\tContest.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You agree and acknowledge that in order to be verified as a winner\r\n" +
"\t\t\tand receive the prize you may be required to submit further information\r\n" +
"\t\t\t(including personal information) to us and fulfil further requirements.\r\n" +
"\t\t\tFailure to submit the required information or failure to fulfil further\r\n" +
"\t\t\trequirements by the potential winner during the time period specified by\r\n" +
"\t\t\tus shall be deemed as a forfeiture of the prize. In the event the\r\n" +
"\t\t\tpotential winner is disqualified for whatever reason or forfeitures the\r\n" +
"\t\t\tprize, the prize shall not be awarded.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>4. Privacy</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p>The following sets forth the policies for the collection and use of\r\n" +
"\t\t\tpersonally identifiable information by us in connection with the\r\n" +
"\t\t\tprovision of the Service. We acknowledge that your personal information\r\n" +
"\t\t\tis important to you and we respect that importance and treat such\r\n" +
"\t\t\tpersonal information responsibly and in accordance with the applicable\r\n" +
"\t\t\tlaw. The following privacy policy shall explain the types of information\r\n" +
"\t\t\twe collect from you, how we use this information and with whom and for\r\n" +
"\t\t\twhat purposes we share or disclose to the information and how you can\r\n" +
"\t\t\tcontact us with regard to the collection and use of such information.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Collection and Use</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>To a certain extent, we do not require that you create an account or\r\n" +
"\t\t\tregister in order to view our website or use the Services and view other\r\n" +
"\t\t\tusers&rsquo; comments or Content. Creation of an account and\r\n" +
"\t\t\tregistration is required to use the Evdavan application and to use the\r\n" +
"\t\t\tService fully (including organising Contests, participating in voting\r\n" +
"\t\t\tand submitting photos to Contests). You may have the opportunity to\r\n" +
"\t\t\taccess or interact with our Service through third party social\r\n" +
"\t\t\tnetworking websites and products such as Facebook and Twitter among\r\n" +
"\t\t\tothers thus your information may be shared with those third party\r\n" +
"\t\t\twebsites and products and those third party websites and products may\r\n" +
"\t\t\tshare your information with us. We may collect information about you\r\n" +
"\t\t\twhen you create an account and register with us through our Service,\r\n" +
"\t\t\twhen you visit our websites, when you use the Service and any time you\r\n" +
"\t\t\tprovide information to us. We are and shall remain the owner of the\r\n" +
"\t\t\tinformation collected through our website and Service. We may combine\r\n" +
"\t\t\tinformation about you that we have with information we obtain from\r\n" +
"\t\t\tbusiness partners or other third parties.</p>\r\n" +
"\r\n" +
"\t\t\t<p>We may collect non-personally-identifying information about your use\r\n" +
"\t\t\tof our website and Service even if you do not register with us. We may\r\n" +
"\t\t\tcollect your IP address, cookie information (when you access or use the\r\n" +
"\t\t\tService, we may use cookies and similar technologies to collect\r\n" +
"\t\t\tinformation about how you use our website and Service), browser\r\n" +
"\t\t\tinformation, page visitation history, crash diagnostic reports, device\r\n" +
"\t\t\tinformation, computer information, usage pattern information, operating\r\n" +
"\t\t\tsystem information, location information, timestamp information and any\r\n" +
"\t\t\tother anonymous information about the nature and frequency of your use\r\n" +
"\t\t\tof our websites and Service.</p>\r\n" +
"\r\n" +
"\t\t\t<p>We do not collect, record, share, disclose or in any other way\r\n" +
"\t\t\tprocess any data regarding users&rsquo; credit cards. We do not assume\r\n" +
"\t\t\tany responsibility or liability in relation to the processing of credit\r\n" +
"\t\t\tcard data. You agree and acknowledge that the processing of credit card\r\n" +
"\t\t\tdata and responsibility and liability related to or arising out of such\r\n" +
"\t\t\tprocessing relies on Moneybookers (www.moneybookers.com).</p>\r\n" +
"\r\n" +
"\t\t\tWe do not collect, record, share, disclose or in any other way process\r\n" +
"\t\t\tany data regarding users’ credit cards. We do not assume any\r\n" +
"\t\t\tresponsibility or liability in relation to the processing of credit card\r\n" +
"\t\t\tdata. You agree and acknowledge that the processing of credit card data\r\n" +
"\t\t\tand responsibility and liability related to or arising out of such\r\n" +
"\t\t\tprocessing relies on providing company (payment gateway).\r\n" +
"\r\n" +
"\t\t\t<p><em>Creation of Account and Registration</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>In order to participate in certain features of our Service (e.g.\r\n" +
"\t\t\tContests), we may request certain personally identifiable information\r\n" +
"\t\t\tfrom you (hereinafter &quot;<strong>Personally Identifiable Information</strong>&quot;)\r\n" +
"\t\t\tupon registration and require you to create a user name and password. In\r\n" +
"\t\t\torder to register, you may be required to give certain contact\r\n" +
"\t\t\tinformation (such as name and email address). The registration form may\r\n" +
"\t\t\talso request certain information related to your use of other websites\r\n" +
"\t\t\tand Service. We may use Personally Identifiable Information for\r\n" +
"\t\t\tmarketing purposes or to contact you about our events, website and\r\n" +
"\t\t\tService. You hereby expressly agree and acknowledge that we may transfer\r\n" +
"\t\t\tsuch Personally Identifiable Information to the business users of the\r\n" +
"\t\t\tService that have registered with us.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Sharing and Disclosure of Information</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>We do not share or disclose your Personally Identifiable Information\r\n" +
"\t\t\twith third parties except when we have your permission, or under the\r\n" +
"\t\t\tfollowing circumstances: we may share and disclose your Personally\r\n" +
"\t\t\tIdentifiable Information to the business users of the Service that have\r\n" +
"\t\t\tregistered with us. We may provide non-personal information to third\r\n" +
"\t\t\tparties</p>\r\n" +
"\r\n" +
"\t\t\t<p>We may use both Personally Identifiable Information and non-personal\r\n" +
"\t\t\tinformation to improve the quality and design of the websites and the\r\n" +
"\t\t\tService and to create new features, promotions, functionality and\r\n" +
"\t\t\tservices by storing, tracking and analysing your preferences and trends.</p>\r\n" +
"\r\n" +
"\t\t\t<p>We reserve the right to disclose Personally Identifiable Information\r\n" +
"\t\t\tand non-personal information with third parties as and to the extent\r\n" +
"\t\t\trequired by applicable law.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You acknowledge that in the event we go through a business\r\n" +
"\t\t\ttransaction including, without limitation, a merger, acquisition by\r\n" +
"\t\t\tanother company, or sale of all or a substantial portion of our assets,\r\n" +
"\t\t\tPersonally Identifiable Information and non-personal information may be\r\n" +
"\t\t\tamong the assets transferred.</p>\r\n" +
"\r\n" +
"\t\t\t<p>Our websites and Service may allow you to chat, comment or\r\n" +
"\t\t\tparticipate in online forums and Contests and thus may provide you with\r\n" +
"\t\t\tthe opportunity to provide us with the Content. You agree and\r\n" +
"\t\t\tacknowledge that any Personally Identifiable Information that you\r\n" +
"\t\t\tdisclose in your Content is not subject to this privacy policy and may\r\n" +
"\t\t\tbecome publicly available and may be seen by persons not related to or\r\n" +
"\t\t\tcontrolled by us.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Confidentiality and Security</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>We adhere to the generally accepted industry standards to protect the\r\n" +
"\t\t\tPersonally Identifiable Information submitted to us. You agree and\r\n" +
"\t\t\tacknowledge the Internet may be subject to breaches of security and that\r\n" +
"\t\t\tthe submission of Content or other information and the transmission over\r\n" +
"\t\t\tthe Internet may not be secure. We strive to use acceptable means to\r\n" +
"\t\t\tprotect your Personally Identifiable Information, however we cannot\r\n" +
"\t\t\tguarantee its absolute security.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>How to Contact us</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>If you have any questions or comments with regard to our privacy\r\n" +
"\t\t\tpolicy, please contact us:</p>\r\n" +
"\r\n" +
"\t\t\t<p>Evdavan O&Uuml;<br />\r\n" +
"\t\t\tExample Street 1, Example City 00000<br />\r\n" +
"\t\t\tEstonia<br />\r\n" +
"\t\t\te-mail: support@evdavan.example</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>5. Disclaimer of Warranties</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p>You hereby agree and acknowledge that you access and use the Service\r\n" +
"\t\t\tand the Content (including the content owned or licensed by us) at your\r\n" +
"\t\t\town risk. The Service and the Content (including the content owned or\r\n" +
"\t\t\tlicensed by us) is provided to you on an &ldquo;as is&rdquo; basis\r\n" +
"\t\t\twithout any express or implied warranties including, without limitation,\r\n" +
"\t\t\tthe warranties of merchantability, fitness for a particular purpose,\r\n" +
"\t\t\tnon-infringement, system integration and freedom from computer viruses.\r\n" +
"\t\t\tTo the fullest extent permitted by applicable laws, neither we nor our\r\n" +
"\t\t\taffiliates, employees, managers, officers or agents make any express or\r\n" +
"\t\t\timplied representations or warranties of any kind as to: (i) the\r\n" +
"\t\t\tService; (ii) the content owned or licensed by us; (iii) the Content;\r\n" +
"\t\t\t(iv) security of the transmission of information to Evdavan or on or\r\n" +
"\t\t\tthrough the Service.</p>\r\n" +
"\r\n" +
"\t\t\t<p>In addition, we (including our affiliates, employees, managers,\r\n" +
"\t\t\tofficers or agents) do not give any express or implied representations\r\n" +
"\t\t\tor warranties that: (i) the Service will be error-free or uninterrupted;\r\n" +
"\t\t\t(ii) defects will be corrected; (iii) the Service will be free from any\r\n" +
"\t\t\tharmful components including, without limitation, viruses; (iv) the push\r\n" +
"\t\t\tnotifications will be delivered to the recipients; (v) the information\r\n" +
"\t\t\ton the Service is complete, accurate and useful; (vi) your use of the\r\n" +
"\t\t\tService is lawful in any particular jurisdiction; and we expressly\r\n" +
"\t\t\tdisclaim all such warranties. Applicable law in some jurisdictions may\r\n" +
"\t\t\tlimit or may not allow the disclaimer of such warranties, thus the above\r\n" +
"\t\t\tdisclaimer may not apply to you to the extent such jurisdiction&rsquo;s\r\n" +
"\t\t\tlaw is applicable to you and these Terms.</p>\r\n" +
"\r\n" +
"\t\t\t<p>We expressly disclaim any responsibility for the actions, content,\r\n" +
"\t\t\tinformation or data of third parties and you hereby release us from any\r\n" +
"\t\t\tclaims and damages (including direct and indirect, loss of profit,\r\n" +
"\t\t\tconsequential or punitive damages) arising out of or in connection with\r\n" +
"\t\t\tany claim you have against such third parties. Also, we expressly\r\n" +
"\t\t\tdisclaim any responsibility or liability to any person or entity for any\r\n" +
"\t\t\tloss, damage (including direct and indirect, loss of profit,\r\n" +
"\t\t\tconsequential or punitive damages), injury, claim, liability or any\r\n" +
"\t\t\tother cause based upon or resulting from the Content (including the\r\n" +
"\t\t\tcontent owned or licensed by us). Applicable law in some jurisdictions\r\n" +
"\t\t\tmay limit or may not allow the disclaimer of such limitation or\r\n" +
"\t\t\texclusion of liability, thus the above disclaimer may not apply to you\r\n" +
"\t\t\tto the extent such jurisdiction&rsquo;s law is applicable to you and\r\n" +
"\t\t\tthese Terms. In any case, our liability shall be limited to the fullest\r\n" +
"\t\t\textent permitted by applicable laws.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>6. Limitation of Liability</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p>Under no circumstances will we be liable to you for any loss or\r\n" +
"\t\t\tdamages of any kind (including direct and indirect, loss of profit,\r\n" +
"\t\t\tconsequential or punitive damages) that are directly or indirectly\r\n" +
"\t\t\trelated to: (i) the Service; (ii) the Content (including the content\r\n" +
"\t\t\towned or licensed by us); (iii) your use or inability to use or the\r\n" +
"\t\t\tperformance of the Service or any errors or omissions in the operation\r\n" +
"\t\t\tof the Service; (iv) any action taken in connection with copyright or\r\n" +
"\t\t\tother intellectual property owners; (v) any damage to any user&rsquo;s\r\n" +
"\t\t\tcomputer, mobile device or other equipment or technology including,\r\n" +
"\t\t\twithout limitation, damage from any security breach or from any viruses\r\n" +
"\t\t\tor the like, interruption, defect, delay in transmission, computer or\r\n" +
"\t\t\tnetwork failure or any other technical or other malfunction, including,\r\n" +
"\t\t\twithout limitation, damages for lost profits, loss of data, indirect or\r\n" +
"\t\t\tconsequential damages, even if deemed foreseeable or even if we were\r\n" +
"\t\t\tadvised of or should have known of the possibility of such damages,\r\n" +
"\t\t\tincluding whether caused wholly or partially by negligence, force\r\n" +
"\t\t\tmajeure, telecommunications failure. In no event will we be liable to\r\n" +
"\t\t\tyou for or anyone else for loss, damage or injury (including, without\r\n" +
"\t\t\tlimitation, death or personal injury. Applicable law in some\r\n" +
"\t\t\tjurisdictions may limit or may not allow such limitation or exclusion of\r\n" +
"\t\t\tliability, thus the above limitation may not apply to you to the extent\r\n" +
"\t\t\tsuch jurisdiction&rsquo;s law is applicable to you and these Terms. Our\r\n" +
"\t\t\tliability shall be limited to the fullest extent permitted by applicable\r\n" +
"\t\t\tlaws.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>7. Indemnification</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p>You (and also any third party for whom you operate an account or\r\n" +
"\t\t\tactivity on the Service) agree to defend us, indemnify us and hold us\r\n" +
"\t\t\tharmless from and against any claims, liabilities, damages, losses, and\r\n" +
"\t\t\texpenses, including without limitation, reasonable attorney&#39;s fees\r\n" +
"\t\t\tand costs, arising out of or in connection with (i) your Content or your\r\n" +
"\t\t\taccess to or use of the Service; (ii) your breach or alleged breach of\r\n" +
"\t\t\tthese Terms; (iii) your breach of any third party right, including\r\n" +
"\t\t\twithout limitation, any intellectual property right, confidentiality,\r\n" +
"\t\t\tproperty or privacy right; (iv) your breach of any applicable laws,\r\n" +
"\t\t\trules, regulations. You will cooperate as fully required by us in the\r\n" +
"\t\t\tdefence of any claim. We reserve the right to assume the exclusive\r\n" +
"\t\t\tdefence and control of any matter subject to indemnification by you, and\r\n" +
"\t\t\tyou will not in any event settle any claim without the prior written\r\n" +
"\t\t\tconsent of us.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>8. Governing Law and Settlement of Disputes</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p>These Terms shall be governed by and construed in accordance with the\r\n" +
"\t\t\tsubstantive and procedural laws of the Republic of Estonia, without\r\n" +
"\t\t\treference to its principles of conflicts of laws.</p>\r\n" +
"\r\n" +
"\t\t\t<p>You hereby irrevocably consent to the exclusive jurisdiction and\r\n" +
"\t\t\tvenue of Harju County Court in Tallinn, the Republic of Estonia in\r\n" +
"\t\t\tconnection with any action or proceeding arising out of or related to\r\n" +
"\t\t\tthese Terms and unconditionally agree that all claims with respect to\r\n" +
"\t\t\tany such suit, action or proceeding will be heard and determined by\r\n" +
"\t\t\tHarju County Court in Tallinn, the Republic of Estonia.</p>\r\n" +
"\r\n" +
"\t\t\t<p><strong>9. Miscellaneous</strong></p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Assignment</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>These Terms are personal to you. These Terms, any rights and\r\n" +
"\t\t\tobligations arising out of or in connection to these Terms and any\r\n" +
"\t\t\tlicenses granted hereunder, may not be assigned, delegated or in any\r\n" +
"\t\t\tother way transferred, sub-licensed or sub-contracted by you to any\r\n" +
"\t\t\tthird persons without the prior written consent from us, but may be\r\n" +
"\t\t\tassigned delegated or in any other way transferred, sub-licensed or\r\n" +
"\t\t\tsub-contracted by us without your consent. Any purported assignment,\r\n" +
"\t\t\tdelegation of transfer by you without the prior written consent from us\r\n" +
"\t\t\tshall be null and void.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Entire Agreement</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>These Terms constitute the whole and entire agreement between you and\r\n" +
"\t\t\tEvdavan and supersede any previous arrangement, understanding or\r\n" +
"\t\t\tagreement between us relating to the subject matter these Terms. You\r\n" +
"\t\t\thereby warrant that by agreeing to these Terms you do not rely on any\r\n" +
"\t\t\tstatement, representation, assurance or warranty of any person other\r\n" +
"\t\t\tthan as expressly set out in these Terms.&nbsp;</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Severance</em></p>\r\n" +
"\r\n" +
"\t\t\t<p><u>If any provision of these Terms is found by any court or other\r\n" +
"\t\t\tauthority of competent jurisdiction to be invalid, illegal or\r\n" +
"\t\t\tunenforceable, that provision or part-provision shall, to the extent\r\n" +
"\t\t\trequired, be deemed not to form part of this agreement, and the validity\r\n" +
"\t\t\tand enforceability of the other provisions of these Terms shall not be\r\n" +
"\t\t\taffected and the remaining provisions shall continue to be in full force\r\n" +
"\t\t\tand effect</u>. If a provision of these Terms is found illegal, invalid\r\n" +
"\t\t\tor unenforceable, the provision shall apply with the minimum\r\n" +
"\t\t\tmodification necessary to make it legal, valid and enforceable.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Confidentiality</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>You agree and acknowledge that any Content will be non-confidential\r\n" +
"\t\t\tand non-proprietary and we will not be liable for any use or disclosure\r\n" +
"\t\t\tof the Content. You acknowledge and agree that your relationship with us\r\n" +
"\t\t\tis not a confidential or other type of special relationship, and that\r\n" +
"\t\t\tyour decision to submit any Content does not place us in a position that\r\n" +
"\t\t\tis any different from the position held by the members of the general\r\n" +
"\t\t\tpublic, including with regard to your Content. None of your Content will\r\n" +
"\t\t\tbe subject to any obligation of confidence on the part of us, and we\r\n" +
"\t\t\tshall not be liable for any use or disclosure of any Content you\r\n" +
"\t\t\tprovide.</p>\r\n" +
"\r\n" +
"\t\t\t<p><em>Prevailing Language</em></p>\r\n" +
"\r\n" +
"\t\t\t<p>To the extent any translated version of these Terms conflicts with\r\n" +
"\t\t\tthe English version, the English version prevails.</p>        \r\n</body></html>");
			
		}
		
		/// <summary>
		/// Sets the text for one lookup in one language, creating or overwriting the key. It must
		/// run after BuildTranslations, for two reasons. A later build rewrites every lookup the
		/// build defines. And calling this first creates the table, after which MSG treats the
		/// table as built and never runs BuildTranslations, leaving only what was set here.
		/// </summary>
		public static void ReplaceOrAdd(string lookup, string lang, string value) 
		{
			// A ReplaceOrAdd on a null table leaves a table holding only this one entry. For
			// example, after ReplaceOrAdd("x","en","y") alone, MSG("save","en") finds neither
			// en_save nor a fallback and returns "missing: en_save".
			if (translations == null) {
				translations = new Hashtable();
			}
			// Same key shape as Add and MSG: code, underscore, lookup name. The code is not
			// checked against Languages, so any code is accepted; the entry is reachable only
			// through MSG with that same code.
			string key = lang + "_" + lookup;
			// Hashtable.Add throws ArgumentException when the key is already present, so an
			// existing key is overwritten through the indexer instead.
			if (translations.ContainsKey (key)) {
				// Hashtable's indexer setter would also add a missing key, so this branch and the
				// Add below leave the same entry. The split only keeps Add away from keys that
				// already exist.
				translations[key] = value;
			} else {
				// Reached only for a new key. For example, ReplaceOrAdd("save","pt","…") on a
				// built table creates pt_save, a code that no Add row fills and that only MSG with
				// "pt" reads.
				translations.Add (key, value);
			}
		}
		
		/// <summary>
		/// Two-text row, Estonian first, then English. C# picks the overload from the number of
		/// arguments alone, so a row with two texts fills only the et_ and en_ keys. The legal text
		/// row is added this way. That key therefore exists for et and en only, and MSG returns the
		/// English text for fi, ru and every other code.
		/// </summary>
		private static void Add(string lookup, string textET, string textEN) {
			// During a build, only the legal text row has two texts, and it is also the last row
			// written.
			if (translations == null) {
				translations = new Hashtable();
			}
			// Estonian is the first parameter here, as in the three- and four-text overloads and
			// unlike the eleven-text one.
			string key = "et_"+lookup;
			// On a rebuild the legal text already exists, so this branch overwrites it with the
			// same string.
			if (translations.ContainsKey(key)) {
				translations[key] = textET;
			} else {
				translations.Add(key, textET);
			}
			// The key variable is reused. From here it names the English entry, which is the key
			// MSG uses as the fallback for every other code.
			key = "en_"+lookup;
			// As with et, a repeated build lands here and replaces the English text in place.
			if (translations.ContainsKey(key)) {
				translations[key] = textEN;
			} else {
				translations.Add(key, textEN);
			}
		}
		
		/// <summary>
		/// Three-text row in the order Estonian, English, Russian; Finnish and every other code get
		/// nothing.
		/// </summary>
		private static void Add(string lookup, string textET, string textEN, string textRU) {
			if (translations == null) {
				translations = new Hashtable();
			}
			// et is written first, from the first text of the row.
			string key = "et_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = textET;
			} else {
				translations.Add(key, textET);
			}
			// en is the second text, the same position as in the two- and four-text overloads.
			key = "en_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = textEN;
			} else {
				translations.Add(key, textEN);
			}
			// ru is the third parameter here but the fourth in the four-text overload. Moving a
			// row between the two shapes shifts the Russian text and adds or drops Finnish.
			key = "ru_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = textRU;
			} else {
				translations.Add(key, textRU);
			}
		}
		/// <summary>
		/// Four-text row. The parameters run et, en, fi, ru, so Finnish comes before Russian. In
		/// the alphabetical eleven-text row fi is fifth instead. The rows written through this
		/// overload exist only for these four codes; de, es, fr, it, lt, lv and sv have no entry
		/// for them.
		/// </summary>
		private static void Add(string lookup, string textET, string textEN, string textFI, string textRU) {
			if (translations == null) {
				translations = new Hashtable();
			}
			// A four-text row writes only four keys. If an earlier eleven-text row used the same
			// lookup, only these four are replaced and the other seven codes keep their older
			// texts.
			string key = "et_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = textET;
			} else {
				translations.Add(key, textET);
			}
			// English comes from the second text, so each four-text row supplies the fallback that
			// MSG gives to de, es, fr, it, lt, lv and sv.
			key = "en_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = textEN;
			} else {
				translations.Add(key, textEN);
			}
			// ru is written before fi, the reverse of the parameter order. The keys differ, so the
			// order of these writes does not change the table.
			key = "ru_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = textRU;
			} else {
				translations.Add(key, textRU);
			}
			// fi takes the third text of the row, for example "alle" in the lessthan row.
			key = "fi_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = textFI;
			} else {
				translations.Add(key, textFI);
			}
		}
		
		/// <summary>
		/// Eleven-language row. The texts are positional and sorted by language code: de, en, es,
		/// et, fi, fr, it, lt, lv, ru, sv. Estonian is the fourth text here but the first in every
		/// shorter overload. A row moved from one form to the other therefore puts its texts under
		/// the wrong codes, and nothing fails at compile time. Each text is stored under its code,
		/// an underscore and the lookup name. Every key is distinct, so the order of the writes
		/// below has no effect.
		/// </summary>
		private static void Add(string lookup,
			string de, string en, string es, string et, string fi,
			string fr, string it, string lt, string lv, string ru,
			string sv) {
			// Each overload creates the table on its first write, so the first row of a build
			// works whether or not the table already exists.
			if (translations == null) {
				// Every row of a build passes this check. Only the first write into a null table
				// creates it.
				translations = new Hashtable();
			}
			
			// The writes start with et and en and then run alphabetically through the rest,
			// skipping those two. That is not the parameter order, but each write has its own key.
			string key = "et_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = et;
			} else {
				translations.Add(key, et);
			}
			// An eleven-text row always writes en, so every lookup it defines has the English
			// entry that MSG falls back to.
			key = "en_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = en;
			} else {
				translations.Add(key, en);
			}
			// de is the first text of the row even though it is written third here.
			key = "de_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = de;
			} else {
				translations.Add(key, de);
			}
			// es is the third text of the row.
			key = "es_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = es;
			} else {
				translations.Add(key, es);
			}
			// fi is read from the fifth text. The four-text overload takes it from the third.
			key = "fi_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = fi;
			} else {
				translations.Add(key, fi);
			}
			// fr is the sixth text of the row.
			key = "fr_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = fr;
			} else {
				translations.Add(key, fr);
			}
			// it is the seventh text of the row.
			key = "it_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = it;
			} else {
				translations.Add(key, it);
			}
			// lt is the eighth text of the row.
			key = "lt_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = lt;
			} else {
				translations.Add(key, lt);
			}
			// lv is the ninth text of the row.
			key = "lv_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = lv;
			} else {
				translations.Add(key, lv);
			}
			// ru is the tenth text here, the fourth in the four-text overload and the third in the
			// three-text one.
			key = "ru_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = ru;
			} else {
				translations.Add(key, ru);
			}
			// sv is the eleventh and last text. With this write the row has put eleven distinct
			// keys into the table.
			key = "sv_"+lookup;
			if (translations.ContainsKey(key)) {
				translations[key] = sv;
			} else {
				translations.Add(key, sv);
			}
		}
		
		/// <summary>
		/// Uses the language code held in BLService.lang, read again on every call. Changing that
		/// value changes the next text returned without rebuilding the table.
		/// </summary>
		public static string MSG(string lookup) {
			// The code is passed through unchanged, with no case folding or trimming. "EN" or
			// "en-US" misses every language key and drops to the English fallback.
			return Translations.MSG(lookup, BLService.lang);
		}
		
		/// <summary>
		/// Returns the text for one lookup in one language, or its English text when the language
		/// has none. It never returns null: a lookup that has no entry in either yields a visible
		/// marker string rather than an exception in the UI.
		/// </summary>
		public static string MSG(string lookup, string lang) {
			// The first lookup builds the whole table. Only a null table triggers the build, so
			// once anything has created the table this step is skipped for good.
			if (translations == null) {
				// The build runs inside this lookup on the calling thread. The first MSG call
				// therefore returns only after every row, the long legal text included, has been
				// written.
				BuildTranslations();
			}
			// Concatenation turns a null lang into an empty string, giving the key "_" followed by
			// the lookup. Hashtable's indexer returns null for a key it does not hold rather than
			// throwing.
			object obj = translations[lang + "_" + lookup] ?? translations["en_" + lookup];
			// A stored empty string is non-null, so the ?? above already chose it over English,
			// and this test passes it on as the result.
			if (obj != null) {
				// Every value the Add overloads and ReplaceOrAdd store is a string, so ToString
				// returns that same text.
				return obj.ToString();
			} else {
				// For example, MSG("foo","sv") with no sv_foo and no en_foo returns "missing:
				// sv_foo", and a null lang gives "missing: _foo".
				return "missing: " + lang + "_" + lookup;
			}
		}
		
		public static byte[] iMSG(string lookup) {
			// .NET's "utf-16" encoding is little-endian and GetBytes writes no byte-order mark.
			// The two characters therefore encode to four bytes, two for each character.
			byte[] ba = System.Text.Encoding.GetEncoding("utf-16").GetBytes("ü ");
			// GetBytes allocates a new array on each call, so a caller may change the returned
			// bytes without affecting later calls.
			return ba;
		}
		
		/// <summary>
		/// Phrase for the time remaining until a deadline. It is built as count, unit and the
		/// "timeleft" word, joined by single spaces in that order for every language, e.g. "3 days
		/// left". Counts are truncated, not rounded. Every branch that prints a number prints at
		/// least 2, which is why only the plural unit keys are read here.
		/// </summary>
		public static string MakeTimeLeftString(TimeSpan ts) {
			// Every branch below assigns s, so this empty starting value is never returned.
			string s = "";
			
			// A span of zero or less, meaning a deadline that is now or past, gives the "expired"
			// text alone with no number.
			if (ts.TotalMinutes > 0) {
				// More than two days: whole days. For example, 3 days 20 hours (3.83) shows 3 and
				// 2.5 days shows 2.
				if (ts.TotalDays > 2) {
					// Each branch makes two or three MSG calls, and each call reads BLService.lang
					// again. A language change between calls could in principle mix languages in
					// one phrase.
					s = ((int)ts.TotalDays).ToString() + " " + MSG("daysleft") + " " + MSG("timeleft");
				} else if (ts.TotalDays > 1) {
					// Covers spans above one day up to exactly two. For example, 48 hours and 1.2
					// days both give "less than 2 days left" in en. The 2 is a literal, and the
					// de, es, fr, it, lt, lv and sv texts of lessthan come from English.
					s = MSG("lessthan") + " " + 2 + " " + MSG("daysleft") + " " + MSG("timeleft");
				} else if (ts.TotalHours > 2) {
					// Reached for spans of one day or less that are above 2 hours. Exactly 24
					// hours gives "24 hours left", because TotalDays of 1 is not greater than 1.
					s = ((int)ts.TotalHours).ToString() + " " + MSG("hoursleft") + " " + MSG("timeleft");
				} else if (ts.TotalHours > 1) {
					// Above 1 hour up to 2 hours. For example, 90 minutes gives "less than 2 hours
					// left", using the same literal 2 as the day case.
					s = MSG("lessthan") + " " + 2 + " " + MSG("hoursleft") + " " + MSG("timeleft");
				} else if (ts.TotalMinutes > 2) {
					// Above 2 minutes up to 1 hour, truncated. 59.9 minutes gives "59 minutes
					// left" and 2.5 minutes gives "2 minutes left".
					s = ((int)ts.TotalMinutes).ToString() + " " + MSG("minutesleft") + " " + MSG("timeleft");
				} else {
					// Above zero up to 2 minutes. For example, 1 minute 50 seconds still reads as
					// less than a minute, followed by the timeleft word.
					s = MSG("lessthanminute") + " " + MSG("timeleft");
				}
			} else {
				// Zero and negative spans both land here. A deadline one hour past gives the
				// expired text alone, with no number and no timeleft word.
				s = MSG("expired");
			}
			
			// The result is never null: every text comes from MSG, which returns a marker string
			// when a key has no text.
			return s;
		}
		
		/// <summary>
		/// Phrase for how long ago something happened, as count, unit and the "timeago" word, e.g.
		/// "2 weeks ago". It reuses the unit keys whose names end in "left". A year is taken as 365
		/// days, a month as 30 days and a week as 7 days, with each count truncated. Unlike
		/// MakeTimeLeftString, it chooses singular or plural units and never reads the "lessthan"
		/// key.
		/// </summary>
		public static string MakeTimeAgoString(TimeSpan ts) {
			// Every branch assigns s, so the empty start is never returned.
			string s = "";
			
			// Only spans strictly above zero reach the counted branches; the branches are tried
			// from the largest unit down.
			if (ts.TotalMinutes > 0) {
				// 730 days or more gives 2 years or more. 400 days is 1.09 years and falls to the
				// singular branch below.
				if ((int)(ts.TotalDays / 365) > 1) {
					// Integer truncation decides the unit. For example, 800 days gives
					// (int)(800/365) = 2, so "2 years ago", and 729 days gives 1 and falls to the
					// next branch.
					s = ((int)(ts.TotalDays / 365)).ToString() + " " + MSG("yearsleft") + " " + MSG("timeago");
				} else if ((int)(ts.TotalDays / 365) == 1) {
					// Covers 365 to 729.99 days. The count printed here is 1, paired with the
					// singular key.
					s = ((int)(ts.TotalDays / 365)).ToString() + " " + MSG("yearleft") + " " + MSG("timeago");
				} 
				else if ((int)(ts.TotalDays / 30) > 1) {
					// Reached only below 365 days, so this covers 60 to 364.99 days, which gives 2
					// to 12 months. For example, 364 days divided by 30 is 12.13, which prints "12
					// months ago".
					s = ((int)(ts.TotalDays / 30)).ToString() + " " + MSG("monthsleft") + " " + MSG("timeago");
				} else if ((int)(ts.TotalDays / 30) == 1) {
					// Covers 30 to 59.99 days. For example, 45 days gives "1 month ago".
					s = ((int)(ts.TotalDays / 30)).ToString() + " " + MSG("monthleft") + " " + MSG("timeago");
				}
				else if ((int)(ts.TotalDays / 7) > 1) {
					// Reached only below 30 days, so this covers 14 to 29.99 days, which gives 2
					// to 4 weeks. For example, 29 days divided by 7 is 4.14, which prints "4 weeks
					// ago".
					s = ((int)(ts.TotalDays / 7)).ToString() + " " + MSG("weeksleft") + " " + MSG("timeago");
				} else if ((int)(ts.TotalDays / 7) == 1) {
					// Covers 7 to 13.99 days. For example, 10 days gives "1 week ago".
					s = ((int)(ts.TotalDays / 7)).ToString() + " " + MSG("weekleft") + " " + MSG("timeago");
				}
				else if (ts.TotalDays > 2) {
					// Reached only below 7 days, so this covers spans above 2 days up to 6.99. For
					// example, 6.9 days gives "6 days ago".
					s = ((int)ts.TotalDays).ToString() + " " + MSG("daysleft") + " " + MSG("timeago");
				} else if (ts.TotalDays > 1) {
					// Spans above one day up to two days. The count is truncated, so 1.5 days
					// prints 1 with the singular unit.
					s = ((int)ts.TotalDays).ToString() + " " + MSG("dayleft") + " " + MSG("timeago");
				} else if (ts.TotalHours > 2) {
					// One day or less, above 2 hours. For example, 23.5 hours gives "23 hours
					// ago", and exactly 24 hours gives "24 hours ago", because TotalDays of 1
					// fails the branch above.
					s = ((int)ts.TotalHours).ToString() + " " + MSG("hoursleft") + " " + MSG("timeago");
				} else if (ts.TotalHours > 1) {
					// Above 1 hour up to 2 hours. For example, 90 minutes truncates to "1 hour
					// ago".
					s = ((int)ts.TotalHours).ToString() + " " + MSG("hourleft") + " " + MSG("timeago");
				} else if (ts.TotalMinutes > 2) {
					// Above 2 minutes up to 1 hour. For example, 45.5 minutes gives "45 minutes
					// ago" with the plural key, the only minute key there is.
					s = ((int)ts.TotalMinutes).ToString() + " " + MSG("minutesleft") + " " + MSG("timeago");
				} else {
					// Above zero up to 2 minutes, the same threshold as MakeTimeLeftString,
					// followed by the timeago word.
					s = MSG("lessthanminute") + " " + MSG("timeago");
				}
			} else {
				// Zero and negative spans both land here and give the justnow text alone, without
				// the timeago word.
				s = MSG("justnow");
			}
			
			// The result is never null, for the same reason as in MakeTimeLeftString.
			return s;
		}
		
		/// <summary>
		/// Parses a server timestamp written in UTC and returns it as device local time, with Kind
		/// set to Local.
		/// </summary>
		public static DateTime ParseServerTime(string serverTime) {
			
			// Exact pattern under the invariant culture. The string must match "yyyy-MM-dd
			// HH:mm:ss" with two-digit fields and a 24-hour clock, whatever the device locale or
			// calendar. A "T" separator, fractional seconds, a zone suffix or a single-digit field
			// throws FormatException; null throws ArgumentNullException.
			DateTime parsedDate = DateTime.ParseExact(serverTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			// ParseExact gives Kind Unspecified for a string without a zone. Marking it Utc states
			// that the wall-clock value is UTC, so ToLocalTime shifts it by the device's offset
			// for that instant; 12:00:00 becomes 15:00:00 at UTC+3. The offset follows the
			// device's daylight-saving rules for the parsed moment.
			DateTime localTime = DateTime.SpecifyKind(parsedDate, DateTimeKind.Utc).ToLocalTime();
			// ToLocalTime uses the device's time zone when the call runs. A DateTime already
			// returned is not shifted again if the zone changes later.
			return localTime;
		}
		
		/// <summary>
		/// Parses a server date as UTC midnight and returns that instant in local time, which need
		/// not fall on the same calendar day.
		/// </summary>
		public static DateTime ParseServerDate(string serverDate) {
			// Requires a four-digit year and a two-digit month and day separated by hyphens; any
			// time part throws FormatException.
			DateTime parsedDate = DateTime.ParseExact(serverDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
			// East of UTC the result is the same day in the early hours (03:00 at UTC+3). West of
			// UTC it is the evening of the previous day (19:00 at UTC-5), so reading .Date there
			// gives the day before.
			DateTime localTime = DateTime.SpecifyKind(parsedDate, DateTimeKind.Utc).ToLocalTime();
			// Kind is Local here as in ParseServerTime, so values from the two methods compare as
			// instants in the same zone.
			return localTime;
		}
		
		
		/// <summary>
		/// Maps a two-letter language code to a display name. The table is filled on the first call
		/// and kept for the life of the process.
		/// </summary>
		public static string GetLanguageNameByCode(string code) {
			// Filled only once; later calls only read, so names added to the list below appear
			// only in a fresh process.
			if (LanguageNames == null) {
				// The table is assigned before the first Add. If an Add threw part-way,
				// LanguageNames would stay non-null and partly filled, and later calls would skip
				// the fill.
				LanguageNames = new Hashtable ();
				// Hashtable.Add throws ArgumentException for a key that is already present. A code
				// added to this list must not appear in it already.
				LanguageNames.Add ("aa", "Afar");
				LanguageNames.Add ("ab", "Abkhazian");
				LanguageNames.Add ("af", "Afrikaans");
				LanguageNames.Add ("am", "Amharic");
				LanguageNames.Add ("ar", "Arabic");
				LanguageNames.Add ("as", "Assamese");
				LanguageNames.Add ("ay", "Aymara");
				LanguageNames.Add ("az", "Azerbaijani");
				LanguageNames.Add ("ba", "Bashkir");
				LanguageNames.Add ("be", "Byelorussian");
				LanguageNames.Add ("bg", "Bulgarian");
				LanguageNames.Add ("bh", "Bihari");
				LanguageNames.Add ("bi", "Bislama");
				LanguageNames.Add ("bn", "Bengali");
				LanguageNames.Add ("bo", "Tibetan");
				LanguageNames.Add ("br", "Breton");
				LanguageNames.Add ("ca", "Catalan");
				LanguageNames.Add ("co", "Corsican");
				LanguageNames.Add ("cs", "Czech");
				LanguageNames.Add ("cy", "Welsh");
				LanguageNames.Add ("da", "Danish");
				// "de" is one of the eleven codes the translation rows fill. Its name here comes
				// from this table alone, so no row in BuildTranslations affects it.
				LanguageNames.Add ("de", "German");
				LanguageNames.Add ("dz", "Bhutani");
				LanguageNames.Add ("el", "Greek");
				// "en", the fallback language of MSG, maps to the English name "English". This
				// table is independent of the translations table.
				LanguageNames.Add ("en", "English");
				LanguageNames.Add ("eo", "Esperanto");
				// "es" is one of the eleven translated codes, and its name is given in English.
				LanguageNames.Add ("es", "Spanish");
				// "et" maps to the native name "Eesti"; every other name in this table is in
				// English.
				LanguageNames.Add ("et", "Eesti");
				LanguageNames.Add ("eu", "Basque");
				LanguageNames.Add ("fa", "Persian");
				// "fi" is listed in Languages and gets the English name "Finnish". Only "et"
				// carries a native name.
				LanguageNames.Add ("fi", "Finnish");
				LanguageNames.Add ("fj", "Fiji");
				LanguageNames.Add ("fo", "Faeroese");
				// "fr" is one of the eleven codes in the eleven-text rows. It maps to an English
				// name like most entries.
				LanguageNames.Add ("fr", "French");
				LanguageNames.Add ("fy", "Frisian");
				LanguageNames.Add ("ga", "Irish");
				LanguageNames.Add ("gd", "Scots");
				LanguageNames.Add ("gl", "Galician");
				LanguageNames.Add ("gn", "Guarani");
				LanguageNames.Add ("gu", "Gujarati");
				LanguageNames.Add ("ha", "Hausa");
				LanguageNames.Add ("hi", "Hindi");
				// "hr", "sr" and "sh" are three separate keys with three names. A lookup does not
				// map one onto another.
				LanguageNames.Add ("hr", "Croatian");
				LanguageNames.Add ("hu", "Hungarian");
				LanguageNames.Add ("hy", "Armenian");
				LanguageNames.Add ("ia", "Interlingua");
				LanguageNames.Add ("ie", "Interlingue");
				LanguageNames.Add ("ik", "Inupiak");
				// Indonesian, Hebrew and Yiddish are stored under the older codes "in", "iw" and
				// "ji". The current codes "id", "he" and "yi" are not keys and throw at the
				// return.
				LanguageNames.Add ("in", "Indonesian");
				LanguageNames.Add ("is", "Icelandic");
				// "it" is one of the eleven translated codes.
				LanguageNames.Add ("it", "Italian");
				LanguageNames.Add ("iw", "Hebrew");
				LanguageNames.Add ("ja", "Japanese");
				LanguageNames.Add ("ji", "Yiddish");
				LanguageNames.Add ("jw", "Javanese");
				LanguageNames.Add ("ka", "Georgian");
				LanguageNames.Add ("kk", "Kazakh");
				LanguageNames.Add ("kl", "Greenlandic");
				LanguageNames.Add ("km", "Cambodian");
				LanguageNames.Add ("kn", "Kannada");
				LanguageNames.Add ("ko", "Korean");
				LanguageNames.Add ("ks", "Kashmiri");
				LanguageNames.Add ("ku", "Kurdish");
				LanguageNames.Add ("ky", "Kirghiz");
				LanguageNames.Add ("la", "Latin");
				LanguageNames.Add ("ln", "Lingala");
				LanguageNames.Add ("lo", "Laothian");
				// "lt" fills the eighth text of every eleven-text row. Here it only maps to a
				// display name.
				LanguageNames.Add ("lt", "Lithuanian");
				// "lv" fills the ninth text of every eleven-text row.
				LanguageNames.Add ("lv", "Latvian");
				LanguageNames.Add ("mg", "Malagasy");
				LanguageNames.Add ("mi", "Maori");
				LanguageNames.Add ("mk", "Macedonian");
				LanguageNames.Add ("ml", "Malayalam");
				LanguageNames.Add ("mn", "Mongolian");
				LanguageNames.Add ("mo", "Moldavian");
				LanguageNames.Add ("mr", "Marathi");
				LanguageNames.Add ("ms", "Malay");
				LanguageNames.Add ("mt", "Maltese");
				LanguageNames.Add ("my", "Burmese");
				LanguageNames.Add ("na", "Nauru");
				LanguageNames.Add ("ne", "Nepali");
				LanguageNames.Add ("nl", "Dutch");
				LanguageNames.Add ("no", "Norwegian");
				LanguageNames.Add ("oc", "Occitan");
				LanguageNames.Add ("om", "Oromo");
				LanguageNames.Add ("or", "Oriya");
				LanguageNames.Add ("pa", "Punjabi");
				LanguageNames.Add ("pl", "Polish");
				LanguageNames.Add ("ps", "Pashto");
				LanguageNames.Add ("pt", "Portuguese");
				LanguageNames.Add ("qu", "Quechua");
				LanguageNames.Add ("rm", "Rhaeto-Romance");
				LanguageNames.Add ("rn", "Kirundi");
				LanguageNames.Add ("ro", "Romanian");
				// "ru" is listed in Languages and gets the English name "Russian".
				LanguageNames.Add ("ru", "Russian");
				LanguageNames.Add ("rw", "Kinyarwanda");
				LanguageNames.Add ("sa", "Sanskrit");
				LanguageNames.Add ("sd", "Sindhi");
				LanguageNames.Add ("sg", "Sangro");
				LanguageNames.Add ("sh", "Serbo-Croatian");
				LanguageNames.Add ("si", "Singhalese");
				LanguageNames.Add ("sk", "Slovak");
				LanguageNames.Add ("sl", "Slovenian");
				LanguageNames.Add ("sm", "Samoan");
				LanguageNames.Add ("sn", "Shona");
				LanguageNames.Add ("so", "Somali");
				LanguageNames.Add ("sq", "Albanian");
				LanguageNames.Add ("sr", "Serbian");
				LanguageNames.Add ("ss", "Siswati");
				LanguageNames.Add ("st", "Sesotho");
				LanguageNames.Add ("su", "Sundanese");
				// "sv" fills the last text of every eleven-text row.
				LanguageNames.Add ("sv", "Swedish");
				LanguageNames.Add ("sw", "Swahili");
				LanguageNames.Add ("ta", "Tamil");
				LanguageNames.Add ("te", "Tegulu");
				LanguageNames.Add ("tg", "Tajik");
				LanguageNames.Add ("th", "Thai");
				LanguageNames.Add ("ti", "Tigrinya");
				LanguageNames.Add ("tk", "Turkmen");
				LanguageNames.Add ("tl", "Tagalog");
				LanguageNames.Add ("tn", "Setswana");
				LanguageNames.Add ("to", "Tonga");
				LanguageNames.Add ("tr", "Turkish");
				LanguageNames.Add ("ts", "Tsonga");
				LanguageNames.Add ("tt", "Tatar");
				LanguageNames.Add ("tw", "Twi");
				// "uk" is a key like any other two-letter code here, with no link to the
				// translations table.
				LanguageNames.Add ("uk", "Ukrainian");
				LanguageNames.Add ("ur", "Urdu");
				LanguageNames.Add ("uz", "Uzbek");
				LanguageNames.Add ("vi", "Vietnamese");
				LanguageNames.Add ("vo", "Volapuk");
				LanguageNames.Add ("wo", "Wolof");
				LanguageNames.Add ("xh", "Xhosa");
				LanguageNames.Add ("yo", "Yoruba");
				// Keys are exactly two letters, so a tagged code such as "zh-TW" or "pt-BR" is not
				// found and the return line throws.
				LanguageNames.Add ("zh", "Chinese");
				// The last entry of the fill. Once it has run, later calls go straight to the
				// return for as long as LanguageNames stays non-null.
				LanguageNames.Add ("zu", "Zulu");
			}
			// Keys are case-sensitive and there is no fallback. An unknown code such as "EN" or
			// "id" makes the indexer return null, and ToString then throws NullReferenceException.
			// A null code throws ArgumentNullException from the Hashtable indexer.
			return LanguageNames [code].ToString();
		}
		
	}
	
	
}
