/*
 * Keeps the app's Indonesian display text as public static string fields, grouped by screen:
 * sorting and filters, flight and train search forms, PPOB products, and traveller and contact
 * forms. Callers read values by field name, so renaming a field breaks them but changing its text
 * does not. The fields are neither const nor readonly, so any code can reassign one at runtime and
 * every later read sees the new text.
 */
namespace TorvoNex.Resources
{
    public class Locale
    {
        public static string LabelAll = "Semua";
        public static string LabelTransit = "Transit";
        public static string LabelRemaining = "Tersisa";
        /// <summary>
        /// LabelTrainDetail and LabelFlightDetail hold identical text but are separate fields, so
        /// editing one leaves the other unchanged.
        /// </summary>
        public static string LabelTrainDetail = "Detail Perjalanan";
        public static string LabelFlightDetail = "Detail Perjalanan";
        public static string TrainTicketTitle = "Tiket Kereta";
        /// <summary>
        /// Train class names; the same three words are repeated in the FlightFormClass fields as
        /// independent literals, so a wording change has to be made in both sets.
        /// </summary>
        public static string TrainClassesBusiness = "Bisnis";
        public static string TrainClassesEconomy = "Ekonomi";
        public static string TrainClassesExecutive = "Eksekutif";
        /// <summary>
        /// Upper-case variants like SortUpper and FormDoneUpper are separate literals, not
        /// upper-cased copies of another field, so each pair must be edited together.
        /// </summary>
        public static string SortUpper = "URUTKAN";
        public static string SortByAirlines = "Maskapai";
        public static string SortByNight = "Sore/Malam";
        public static string SortByDay = "Siang";
        public static string SortByHigherPrice = "Harga Termahal";
        public static string SortByLowerPrice = "Harga Termurah";
        public static string FilterUpper = "FILTER";
        public static string LabelTransitDirect = "Langsung";
        public static string LabelPopular = "Populer";
        public static string LabelTransitUpper = "TRANSIT";
        public static string LabelAirlineUpper = "MASKAPAI";
        public static string ErrorTitle = "Kesalahan";
        public static string FlightTicketTitle = "Tiket Pesawat";
        public static string FlightDomestic = "Domestik";
        public static string FlightInternational = "Internasional";
        public static string FlightNearby = "Terdekat";
        public static string FlightFormFrom = "Dari";
        public static string FlightFormFromTitle = "Pilih Bandara Asal";
        public static string FlightFormDest = "Ke";
        public static string FlightFormDestTitle = "Pilih Bandara Tujuan";
        public static string FlightFormDeparture = "Berangkat";
        public static string FlightFormReturn = "Pulang";
        public static string FlightFormPassenger = "Penumpang";
        public static string FlightFormPassengerAdult = "Dewasa";
        public static string FlightFormPassengerChild = "Anak";
        public static string FlightFormPassengerBaby = "Bayi";
        public static string FlightFormClassEconomy = "Ekonomi";
        public static string FlightFormClassBussines = "Bisnis";
        public static string FlightFormClassExecutive = "Eksekutif";
        public static string FlightFormRoundTripQuestionSwitch = "Pulang pergi?";
        /// <summary>
        /// Message for a chosen date that is not in the future; it only holds the text, and no date
        /// comparison happens in this class.
        /// </summary>
        public static string FlightFormDateBeforeErrorMessage = "Tanggal salah, mohon pilih tanggal yang akan datang";
        public static string FlightFormSubmitSearch = "Cari";
        public static string FlightFormSubmitSearchUpper = "CARI";
        public static string FormSaveUpper = "SIMPAN";
        public static string FormDone = "Selesai";
        public static string FormDoneUpper = "SELESAI";
        public static string AddPassangerUpper = "TAMBAHKAN PENUMPANG";
        public static string FormCancelUpper = "BATAL";
        public static string LabelBudgetUpper = "BUDGET";
        public static string LabelSelectSeatUpper = "PILIH KURSI";
        public static string LabelContinueUpper = "LANJUTKAN";
        /// <summary>
        /// FormAdult, FormChild and FormBaby repeat the FlightFormPassenger texts as their own
        /// fields, so changing one set leaves the other as it was.
        /// </summary>
        public static string FormAdult = "Dewasa";
        public static string FormChild = "Anak";
        public static string FormBaby = "Bayi";
        public static string TrainStationSelectionOrigin = "Pilih Stasiun Keberangkatan";
        public static string TrainStationSelectionDestination = "Pilih Stasiun Tujuan";
        public static string FlightSummary = "Ringkasan";
        /// <summary>
        /// Display names for the PPOB products, one field per product; PPOBPulsa's text covers both
        /// phone credit and internet packages.
        /// </summary>
        public static string PPOBTvPrepaid = "TV Prabayar";
        public static string PPOBPulsa = "Pulsa dan Paket Internet";
        public static string PPOBPPJS = "BPJS Kesehatan";
        public static string PPOBMultifinance = "Multifinance";
        public static string PPOBPOM = "POM";
        public static string PPOBListrik = "Listrik PLN";
        public static string LabelTravelerDetail = "Detail Penumpang";
        public static string LabelContactDetail = "Detail Pemesan";
        public static string TravelerDetailFillTitle = "Isi Data";
        public static string TravelerMr = "Tuan";
        public static string TravelerMrs = "Nyonya";
        public static string TravelerMs = "Nona";
        /// <summary>
        /// Age bracket descriptions for adult, child and infant passengers; they are display text
        /// only, and nothing in this class checks an age against them.
        /// </summary>
        public static string AgeAdultDesc = "Diatas 12th";
        public static string AgeChildDesc = "2-11th";
        public static string AgeInfantDesc = "Dibawah 2th";
        public static string ContactDetailFillTitle = "Isi Data Pemesan";
        public static string ContactTitle = "Titel";
        /// <summary>
        /// Full and short forms of the name instruction; only the full one also asks for the
        /// identity number as on the ID document.
        /// </summary>
        public static string ContactFullNameInstruction = "Nama dan nomor tanda pengenal sesuai KTP/Passport/SIM, tanpa gelar dan jabatan serta karakter khusus";
        public static string ContactFullNameInstructionSimple = "Nama sesuai KTP/Passport/SIM";
        public static string ContactFullName = "Nama Lengkap";
        public static string ContactIdNumber = "Nomor Tanda Pengenal";
        public static string ContactPhone = "Nomor Telepon";
        public static string ContactEmail = "Email";
        public static string ContactEmailExample = "contoh: namasaya@mail.com";
        public static string ContactFillInstruction = "Pastikan Anda mengisi data dengan benar, data booking akan dikirmkan ke detail diatas.";
        public static string TravelerFillInstruction = "Nama sesuai KTP/Passport/SIM, Kesalahan dalam penulisan data menjadi tanggung jawab anda.";
        /// <summary>
        /// Starts with a parenthesis, so it reads as a suffix placed after a name label rather than
        /// as a sentence on its own.
        /// </summary>
        public static string TravelerFullNameInstruction = "(tanpa gelar dan tanda baca)";
    }
}
