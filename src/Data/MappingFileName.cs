/*
 * Maps an English resume template file name and a language key to a MappingFileNameModel that
 * holds a localized .docx display name and the name of a per-language PDF. The table lives in one
 * static dictionary of dictionaries. GetMapping fills it on first use by calling Initilize and
 * then reads from it. Each template is keyed by its English .docx name. Each language is keyed by
 * a Constant value, and the PDF name follows the pattern "<English name without .docx> <two-letter
 * suffix>.pdf". A missing template or language does not throw; GetMapping returns a new default
 * model instead.
 */
using System;
using System.Collections.Generic;
using docxresumecreator.Constants;
using docxresumecreator.Models;

namespace docxresumecreator.Data
{
    /// <summary>
    /// Every member that does work is static, so callers use MappingFileName.GetMapping directly
    /// and never need an instance.
    /// </summary>
    public class MappingFileName
    {
        /// <summary>
        /// Holds no state and sets nothing up; creating an instance does not build the lookup
        /// table.
        /// </summary>
        public MappingFileName()
        {
        }
        /// <summary>
        /// Outer key is the English template file name, such as "Modern blue.docx". Inner key is a
        /// language Constant. It stays null until the first GetMapping call. Both levels are plain
        /// Dictionary instances with the default string comparer, so matching is exact and
        /// case-sensitive: "modern blue.docx" or "Modern blue" will not match.
        /// </summary>
        private static IDictionary<string, IDictionary<string, MappingFileNameModel>> _mappingDics;
        /// <summary>
        /// Returns the entry for one template in one language. For example, GetMapping("Modern
        /// blue.docx", Constant.FRENCH) yields VirtualTempatePdfName "Bleu moderne.docx" and
        /// ActualTempatePdfName "Modern blue fr.pdf". An unknown pair yields a model built by its
        /// parameterless constructor.
        /// </summary>
        public static MappingFileNameModel GetMapping(string fileName, string language)
        {
            // This default is what the caller gets back whenever the indexer below throws, so its
            // initial field values define the "not found" result.
            MappingFileNameModel result = new MappingFileNameModel();
            // Builds the table lazily, so it is built only once and only if some caller asks for a
            // mapping.
            if(_mappingDics == null)
            {
                // This call sits outside the try block. If building the table throws, for example
                // on a duplicate key, the exception reaches the caller and _mappingDics stays
                // null, so the next call tries to build it again.
                Initilize();
            }
            // Covers both indexer steps, so an unknown file name, a known file name with an
            // unlisted language, or a null argument all end in the catch.
            try
            {
                // The first indexer throws KeyNotFoundException when the template name is absent,
                // before the language is looked at. The second throws the same way for an absent
                // language. A null fileName or language raises ArgumentNullException from the
                // dictionary. In each of these cases result keeps the default from above.
                result = _mappingDics[fileName][language];
            }
            catch (Exception ex)
            {

            }


            // This is either the stored table entry or the fresh default model. A caller can tell
            // them apart only by the field values.
            return result;
        }

      

        /// <summary>
        /// Builds the complete template-by-language table into a local variable and publishes it to
        /// _mappingDics only at the end. Because of this, GetMapping never sees a partly filled
        /// table through the field. To add a template, add one outer entry keyed by its exact
        /// English .docx name. To add a language, add the same Constant key to every inner
        /// dictionary, or lookups for templates that lack it will return the default model.
        /// </summary>
        private static void Initilize()
        {
            // Both Add and the collection initializers of the inner dictionaries call
            // Dictionary.Add, which throws ArgumentException on a repeated key. So a duplicated
            // template name, or two language Constants with the same value, makes the whole build
            // fail.
            var mappingDics = new Dictionary<string, IDictionary<string,MappingFileNameModel>>();

            // Each block lists the same eight language keys. The English entry's virtual name
            // equals the outer key, and every PDF name reuses the English template name plus a
            // language suffix: "Professional yellow" with the Japanese key gives "Professional
            // yellow ja.pdf".
            mappingDics.Add("Professional yellow.docx", new Dictionary<string, MappingFileNameModel>()
            {

                { Constant.ENGLISH, new MappingFileNameModel() { VirtualTempatePdfName = "Professional yellow.docx", ActualTempatePdfName = "Professional yellow en.pdf" } },
                { Constant.VIETNAMESE, new MappingFileNameModel() { VirtualTempatePdfName = "Màu vàng chuyên nghiệp.docx", ActualTempatePdfName = "Professional yellow vi.pdf" } },
                { Constant.SPAINISH, new MappingFileNameModel() { VirtualTempatePdfName = "Amarillo profesional.docx", ActualTempatePdfName = "Professional yellow es.pdf" } },
                { Constant.HINDI, new MappingFileNameModel() { VirtualTempatePdfName = "पेशेवर पीले.docx", ActualTempatePdfName = "Professional yellow hi.pdf" } },
                { Constant.JAPANESE, new MappingFileNameModel() { VirtualTempatePdfName = "プロイエロー.docx", ActualTempatePdfName = "Professional yellow ja.pdf" } },
                { Constant.KOREAN, new MappingFileNameModel() { VirtualTempatePdfName = "프로페셔널 옐로우.docx", ActualTempatePdfName = "Professional yellow ko.pdf" } },
                { Constant.FRENCH, new MappingFileNameModel() { VirtualTempatePdfName = "Jaune professionnel.docx", ActualTempatePdfName = "Professional yellow fr.pdf" } },
                { Constant.RUSSIAN, new MappingFileNameModel() { VirtualTempatePdfName = "Профессиональный желтый.docx", ActualTempatePdfName = "Professional yellow ru.pdf" } },



            });
            // The outer key must match, character for character, the file name that callers pass
            // to GetMapping. A spelling change here without a matching change at the callers makes
            // their lookups fall back to the default model.
            mappingDics.Add("Creative purple.docx", new Dictionary<string, MappingFileNameModel>()
            {

                { Constant.ENGLISH, new MappingFileNameModel() { VirtualTempatePdfName = "Creative purple.docx", ActualTempatePdfName = "Creative purple en.pdf" } },
                { Constant.VIETNAMESE, new MappingFileNameModel() { VirtualTempatePdfName = "Màu tím sáng tạo.docx", ActualTempatePdfName = "Creative purple vi.pdf" } },
                { Constant.SPAINISH, new MappingFileNameModel() { VirtualTempatePdfName = "Púrpura creativo.docx", ActualTempatePdfName = "Creative purple es.pdf" } },
                { Constant.HINDI, new MappingFileNameModel() { VirtualTempatePdfName = "रचनात्मक बैंगनी.docx", ActualTempatePdfName = "Creative purple hi.pdf" } },
                { Constant.JAPANESE, new MappingFileNameModel() { VirtualTempatePdfName = "クリエイティブパープル.docx", ActualTempatePdfName = "Creative purple ja.pdf" } },
                { Constant.KOREAN, new MappingFileNameModel() { VirtualTempatePdfName = "크리 에이 티브 퍼플.docx", ActualTempatePdfName = "Creative purple ko.pdf" } },
                { Constant.FRENCH, new MappingFileNameModel() { VirtualTempatePdfName = "Violet créatif.docx", ActualTempatePdfName = "Creative purple fr.pdf" } },
                { Constant.RUSSIAN, new MappingFileNameModel() { VirtualTempatePdfName = "Творческий фиолетовый.docx", ActualTempatePdfName = "Creative purple ru.pdf" } },



            });
            // The localized virtual names contain non-ASCII characters such as Vietnamese
            // diacritics, Devanagari, kana, Hangul and Cyrillic. Any code that writes these names
            // to disk or into a response must handle Unicode file names.
            mappingDics.Add("Creative red.docx", new Dictionary<string, MappingFileNameModel>()
            {

                { Constant.ENGLISH, new MappingFileNameModel() { VirtualTempatePdfName = "Creative red.docx", ActualTempatePdfName = "Creative red en.pdf" } },
                { Constant.VIETNAMESE, new MappingFileNameModel() { VirtualTempatePdfName = "Màu đỏ sáng tạo.docx", ActualTempatePdfName = "Creative red vi.pdf" } },
                { Constant.SPAINISH, new MappingFileNameModel() { VirtualTempatePdfName = "Rojo creativo.docx", ActualTempatePdfName = "Creative red es.pdf" } },
                { Constant.HINDI, new MappingFileNameModel() { VirtualTempatePdfName = "रचनात्मक लाल.docx", ActualTempatePdfName = "Creative red hi.pdf" } },
                { Constant.JAPANESE, new MappingFileNameModel() { VirtualTempatePdfName = "クリエイティブレッド.docx", ActualTempatePdfName = "Creative red ja.pdf" } },
                { Constant.KOREAN, new MappingFileNameModel() { VirtualTempatePdfName = "크리 에이 티브 레드.docx", ActualTempatePdfName = "Creative red ko.pdf" } },
                { Constant.FRENCH, new MappingFileNameModel() { VirtualTempatePdfName = "Rouge créatif.docx", ActualTempatePdfName = "Creative red fr.pdf" } },
                { Constant.RUSSIAN, new MappingFileNameModel() { VirtualTempatePdfName = "Креативный красный.docx", ActualTempatePdfName = "Creative red ru.pdf" } },



            });
            // Same layout as the blocks above. The PDF suffix order runs en, vi, es, hi, ja, ko,
            // fr, ru, following the language keys in the order they are listed.
            mappingDics.Add("Modern blue.docx", new Dictionary<string, MappingFileNameModel>()
            {

                { Constant.ENGLISH, new MappingFileNameModel() { VirtualTempatePdfName = "Modern blue.docx", ActualTempatePdfName = "Modern blue en.pdf" } },
                { Constant.VIETNAMESE, new MappingFileNameModel() { VirtualTempatePdfName = "Màu xanh hiện đại.docx", ActualTempatePdfName = "Modern blue vi.pdf" } },
                { Constant.SPAINISH, new MappingFileNameModel() { VirtualTempatePdfName = "Azul moderno.docx", ActualTempatePdfName = "Modern blue es.pdf" } },
                { Constant.HINDI, new MappingFileNameModel() { VirtualTempatePdfName = "आधुनिक नीला.docx", ActualTempatePdfName = "Modern blue hi.pdf" } },
                { Constant.JAPANESE, new MappingFileNameModel() { VirtualTempatePdfName = "モダンブルー.docx", ActualTempatePdfName = "Modern blue ja.pdf" } },
                { Constant.KOREAN, new MappingFileNameModel() { VirtualTempatePdfName = "현대 블루.docx", ActualTempatePdfName = "Modern blue ko.pdf" } },
                { Constant.FRENCH, new MappingFileNameModel() { VirtualTempatePdfName = "Bleu moderne.docx", ActualTempatePdfName = "Modern blue fr.pdf" } },
                { Constant.RUSSIAN, new MappingFileNameModel() { VirtualTempatePdfName = "Современный синий.docx", ActualTempatePdfName = "Modern blue ru.pdf" } },



            });
            // The outer key "Modern dark blue.docx" and "Modern blue.docx" are separate entries.
            // Lookups do not match on prefixes or partial names, so each has its own
            // eight-language table.
            mappingDics.Add("Modern dark blue.docx", new Dictionary<string, MappingFileNameModel>()
            {

                { Constant.ENGLISH, new MappingFileNameModel() { VirtualTempatePdfName = "Modern dark blue.docx", ActualTempatePdfName = "Modern dark blue en.pdf" } },
                { Constant.VIETNAMESE, new MappingFileNameModel() { VirtualTempatePdfName = "Màu xanh đậm hiện đại.docx", ActualTempatePdfName = "Modern dark blue vi.pdf" } },
                { Constant.SPAINISH, new MappingFileNameModel() { VirtualTempatePdfName = "Azul oscuro moderno.docx", ActualTempatePdfName = "Modern dark blue es.pdf" } },
                { Constant.HINDI, new MappingFileNameModel() { VirtualTempatePdfName = "आधुनिक गहरा नीला.docx", ActualTempatePdfName = "Modern dark blue hi.pdf" } },
                { Constant.JAPANESE, new MappingFileNameModel() { VirtualTempatePdfName = "モダンダークブルー.docx", ActualTempatePdfName = "Modern dark blue ja.pdf" } },
                { Constant.KOREAN, new MappingFileNameModel() { VirtualTempatePdfName = "현대 다크 블루.docx", ActualTempatePdfName = "Modern dark blue ko.pdf" } },
                { Constant.FRENCH, new MappingFileNameModel() { VirtualTempatePdfName = "Bleu foncé moderne.docx", ActualTempatePdfName = "Modern dark blue fr.pdf" } },
                { Constant.RUSSIAN, new MappingFileNameModel() { VirtualTempatePdfName = "Современный темно-синий.docx", ActualTempatePdfName = "Modern dark blue ru.pdf" } },



            });
            // Same structure: the outer key is the English name with .docx, and each inner entry
            // pairs a localized .docx display name with "Modern green <suffix>.pdf".
            mappingDics.Add("Modern green.docx", new Dictionary<string, MappingFileNameModel>()
            {

                { Constant.ENGLISH, new MappingFileNameModel() { VirtualTempatePdfName = "Modern green.docx", ActualTempatePdfName = "Modern green en.pdf" } },
                { Constant.VIETNAMESE, new MappingFileNameModel() { VirtualTempatePdfName = "Màu xanh lá cây hiện đại.docx", ActualTempatePdfName = "Modern green vi.pdf" } },
                { Constant.SPAINISH, new MappingFileNameModel() { VirtualTempatePdfName = "Verde moderno.docx", ActualTempatePdfName = "Modern green es.pdf" } },
                { Constant.HINDI, new MappingFileNameModel() { VirtualTempatePdfName = "आधुनिक हरा.docx", ActualTempatePdfName = "Modern green hi.pdf" } },
                { Constant.JAPANESE, new MappingFileNameModel() { VirtualTempatePdfName = "モダングリーン.docx", ActualTempatePdfName = "Modern green ja.pdf" } },
                { Constant.KOREAN, new MappingFileNameModel() { VirtualTempatePdfName = "현대 그린.docx", ActualTempatePdfName = "Modern green ko.pdf" } },
                { Constant.FRENCH, new MappingFileNameModel() { VirtualTempatePdfName = "Vert moderne.docx", ActualTempatePdfName = "Modern green fr.pdf" } },
                { Constant.RUSSIAN, new MappingFileNameModel() { VirtualTempatePdfName = "Современный зеленый.docx", ActualTempatePdfName = "Modern green ru.pdf" } },



            });
            // Same structure for this template. Its English virtual name and its outer key are the
            // same string, "Modern tan.docx".
            mappingDics.Add("Modern tan.docx", new Dictionary<string, MappingFileNameModel>()
            {

                { Constant.ENGLISH, new MappingFileNameModel() { VirtualTempatePdfName = "Modern tan.docx", ActualTempatePdfName = "Modern tan en.pdf" } },
                { Constant.VIETNAMESE, new MappingFileNameModel() { VirtualTempatePdfName = "Hiện đại tan.docx", ActualTempatePdfName = "Modern tan vi.pdf" } },
                { Constant.SPAINISH, new MappingFileNameModel() { VirtualTempatePdfName = "Bronceado moderno.docx", ActualTempatePdfName = "Modern tan es.pdf" } },
                { Constant.HINDI, new MappingFileNameModel() { VirtualTempatePdfName = "आधुनिक तन.docx", ActualTempatePdfName = "Modern tan hi.pdf" } },
                { Constant.JAPANESE, new MappingFileNameModel() { VirtualTempatePdfName = "モダンタン.docx", ActualTempatePdfName = "Modern tan ja.pdf" } },
                { Constant.KOREAN, new MappingFileNameModel() { VirtualTempatePdfName = "현대 황갈색.docx", ActualTempatePdfName = "Modern tan ko.pdf" } },
                { Constant.FRENCH, new MappingFileNameModel() { VirtualTempatePdfName = "Bronzage moderne.docx", ActualTempatePdfName = "Modern tan fr.pdf" } },
                { Constant.RUSSIAN, new MappingFileNameModel() { VirtualTempatePdfName = "Современный загар.docx", ActualTempatePdfName = "Modern tan ru.pdf" } },



            });
            // Same eight-language table for this template. The actual PDF names change only in the
            // two-letter suffix between languages.
            mappingDics.Add("Simple brown.docx", new Dictionary<string, MappingFileNameModel>()
            {

                { Constant.ENGLISH, new MappingFileNameModel() { VirtualTempatePdfName = "Simple brown.docx", ActualTempatePdfName = "Simple brown en.pdf" } },
                { Constant.VIETNAMESE, new MappingFileNameModel() { VirtualTempatePdfName = "Màu nâu đơn giản.docx", ActualTempatePdfName = "Simple brown vi.pdf" } },
                { Constant.SPAINISH, new MappingFileNameModel() { VirtualTempatePdfName = "Marrón simple.docx", ActualTempatePdfName = "Simple brown es.pdf" } },
                { Constant.HINDI, new MappingFileNameModel() { VirtualTempatePdfName = "साधारण भूरा.docx", ActualTempatePdfName = "Simple brown hi.pdf" } },
                { Constant.JAPANESE, new MappingFileNameModel() { VirtualTempatePdfName = "シンプルなブラウン.docx", ActualTempatePdfName = "Simple brown ja.pdf" } },
                { Constant.KOREAN, new MappingFileNameModel() { VirtualTempatePdfName = "심플 브라운.docx", ActualTempatePdfName = "Simple brown ko.pdf" } },
                { Constant.FRENCH, new MappingFileNameModel() { VirtualTempatePdfName = "Brun simple.docx", ActualTempatePdfName = "Simple brown fr.pdf" } },
                { Constant.RUSSIAN, new MappingFileNameModel() { VirtualTempatePdfName = "Простой коричневый.docx", ActualTempatePdfName = "Simple brown ru.pdf" } },



            });
            // Same pattern for this template. With the Russian key, the lookup yields "Простой
            // оранжевый.docx" and "Simple orange ru.pdf".
            mappingDics.Add("Simple orange.docx", new Dictionary<string, MappingFileNameModel>()
            {

                { Constant.ENGLISH, new MappingFileNameModel() { VirtualTempatePdfName = "Simple orange.docx", ActualTempatePdfName = "Simple orange en.pdf" } },
                { Constant.VIETNAMESE, new MappingFileNameModel() { VirtualTempatePdfName = "Cam đơn giản.docx", ActualTempatePdfName = "Simple orange vi.pdf" } },
                { Constant.SPAINISH, new MappingFileNameModel() { VirtualTempatePdfName = "Naranja simple.docx", ActualTempatePdfName = "Simple orange es.pdf" } },
                { Constant.HINDI, new MappingFileNameModel() { VirtualTempatePdfName = "साधारण नारंगी.docx", ActualTempatePdfName = "Simple orange hi.pdf" } },
                { Constant.JAPANESE, new MappingFileNameModel() { VirtualTempatePdfName = "シンプルなオレンジ.docx", ActualTempatePdfName = "Simple orange ja.pdf" } },
                { Constant.KOREAN, new MappingFileNameModel() { VirtualTempatePdfName = "간단한 오렌지.docx", ActualTempatePdfName = "Simple orange ko.pdf" } },
                { Constant.FRENCH, new MappingFileNameModel() { VirtualTempatePdfName = "Orange simple.docx", ActualTempatePdfName = "Simple orange fr.pdf" } },
                { Constant.RUSSIAN, new MappingFileNameModel() { VirtualTempatePdfName = "Простой оранжевый.docx", ActualTempatePdfName = "Simple orange ru.pdf" } },



            });
            // "Professional modern.docx" is a separate outer key from "Professional.docx" below,
            // so neither lookup ever returns the other's entries.
            mappingDics.Add("Professional modern.docx", new Dictionary<string, MappingFileNameModel>()
            {

                { Constant.ENGLISH, new MappingFileNameModel() { VirtualTempatePdfName = "Professional modern.docx", ActualTempatePdfName = "Professional modern en.pdf" } },
                { Constant.VIETNAMESE, new MappingFileNameModel() { VirtualTempatePdfName = "Chuyên nghiệp hiện đại.docx", ActualTempatePdfName = "Professional modern vi.pdf" } },
                { Constant.SPAINISH, new MappingFileNameModel() { VirtualTempatePdfName = "Professional moderno.docx", ActualTempatePdfName = "Professional modern es.pdf" } },
                { Constant.HINDI, new MappingFileNameModel() { VirtualTempatePdfName = "पेशेवर आधुनिक.docx", ActualTempatePdfName = "Professional modern hi.pdf" } },
                { Constant.JAPANESE, new MappingFileNameModel() { VirtualTempatePdfName = "プロのモダン.docx", ActualTempatePdfName = "Professional modern ja.pdf" } },
                { Constant.KOREAN, new MappingFileNameModel() { VirtualTempatePdfName = "전문적인 현대.docx", ActualTempatePdfName = "Professional modern ko.pdf" } },
                { Constant.FRENCH, new MappingFileNameModel() { VirtualTempatePdfName = "Professionnel moderne.docx", ActualTempatePdfName = "Professional modern fr.pdf" } },
                { Constant.RUSSIAN, new MappingFileNameModel() { VirtualTempatePdfName = "Профессиональный модерн.docx", ActualTempatePdfName = "Professional modern ru.pdf" } },



            });
            // The inner dictionaries can hold the same virtual name under two language keys, since
            // only the language keys have to be unique. Here the English and Spanish entries both
            // carry "Professional.docx", while their PDF names still differ by suffix.
            mappingDics.Add("Professional.docx", new Dictionary<string, MappingFileNameModel>()
            {

                { Constant.ENGLISH, new MappingFileNameModel() { VirtualTempatePdfName = "Professional.docx", ActualTempatePdfName = "Professional en.pdf" } },
                { Constant.VIETNAMESE, new MappingFileNameModel() { VirtualTempatePdfName = "Chuyên nghiệp.docx", ActualTempatePdfName = "Professional vi.pdf" } },
                { Constant.SPAINISH, new MappingFileNameModel() { VirtualTempatePdfName = "Professional.docx", ActualTempatePdfName = "Professional es.pdf" } },
                { Constant.HINDI, new MappingFileNameModel() { VirtualTempatePdfName = "पेशेवर.docx", ActualTempatePdfName = "Professional hi.pdf" } },
                { Constant.JAPANESE, new MappingFileNameModel() { VirtualTempatePdfName = "プロフェッショナル.docx", ActualTempatePdfName = "Professional ja.pdf" } },
                { Constant.KOREAN, new MappingFileNameModel() { VirtualTempatePdfName = "전문적인.docx", ActualTempatePdfName = "Professional ko.pdf" } },
                { Constant.FRENCH, new MappingFileNameModel() { VirtualTempatePdfName = "Professionnel.docx", ActualTempatePdfName = "Professional fr.pdf" } },
                { Constant.RUSSIAN, new MappingFileNameModel() { VirtualTempatePdfName = "профессиональный.docx", ActualTempatePdfName = "Professional ru.pdf" } },



            });
            // This is the last template added. Putting any template after the assignment below
            // would leave it out of the table, because the field is set only once.
            mappingDics.Add("Organic shapes.docx", new Dictionary<string, MappingFileNameModel>()
            {

                { Constant.ENGLISH, new MappingFileNameModel() { VirtualTempatePdfName = "Organic shapes.docx", ActualTempatePdfName = "Organic shapes en.pdf" } },
                { Constant.VIETNAMESE, new MappingFileNameModel() { VirtualTempatePdfName = "Hình dạng hữu cơ.docx", ActualTempatePdfName = "Organic shapes vi.pdf" } },
                { Constant.SPAINISH, new MappingFileNameModel() { VirtualTempatePdfName = "Formas orgánicas.docx", ActualTempatePdfName = "Organic shapes es.pdf" } },
                { Constant.HINDI, new MappingFileNameModel() { VirtualTempatePdfName = "कार्बनिक आकार.docx", ActualTempatePdfName = "Organic shapes hi.pdf" } },
                { Constant.JAPANESE, new MappingFileNameModel() { VirtualTempatePdfName = "有機的な形.docx", ActualTempatePdfName = "Organic shapes ja.pdf" } },
                { Constant.KOREAN, new MappingFileNameModel() { VirtualTempatePdfName = "유기적 인 모양.docx", ActualTempatePdfName = "Organic shapes ko.pdf" } },
                { Constant.FRENCH, new MappingFileNameModel() { VirtualTempatePdfName = "Formes organiques.docx", ActualTempatePdfName = "Organic shapes fr.pdf" } },
                { Constant.RUSSIAN, new MappingFileNameModel() { VirtualTempatePdfName = "Органические формы.docx", ActualTempatePdfName = "Organic shapes ru.pdf" } },



            });

            // Publishing happens only after every Add has succeeded, so an exception earlier in
            // this method leaves the field null rather than half-built.
            _mappingDics = mappingDics;

        }

    }
}
