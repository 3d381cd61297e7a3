/*
 * Converts a ProfileModel to and from JSON with Newtonsoft.Json, either through a stream pair or
 * as a string. The stream writer produces indented JSON and omits null properties, so lists still
 * null are absent from the file and stay null when read back. The string methods use default
 * settings; the Async forms run the same call as a task.
 */
using System;
using Newtonsoft.Json;
using System.IO;
using System.Threading.Tasks;
using docxresumecreator.Persistent.Entities;

namespace docxresumecreator.Services
{
    public class ProfileStorageService
    {
        public void SaveFile(StreamWriter writer, ProfileModel obj)
        {
            try
            {
                // Disposing the JsonTextWriter also closes the given StreamWriter, so writer
                // cannot be reused after this call.
                using (JsonWriter jwriter = new JsonTextWriter(writer))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.NullValueHandling = NullValueHandling.Ignore;
                    serializer.Formatting = Formatting.Indented;
                    serializer.Serialize(jwriter, obj);
                }
            } catch(Exception ex)
            {
                throw ex;
            }
        }

        public ProfileModel LoadFile(StreamReader reader)
        {
            try
            {
                using (JsonTextReader jreader = new JsonTextReader(reader))
                {
                    JsonSerializer jsonSerializer = new JsonSerializer();
                    // The constructor first assigns a fresh Uuid, which a Uuid in the JSON then
                    // overwrites; a stored Url ending in .json is kept as it is.
                    return jsonSerializer.Deserialize<ProfileModel>(jreader);
                }
            } catch(Exception ex)
            {
                throw ex;
            }
        }

        public ProfileModel DeserializeObject(String data)
        {
            return JsonConvert.DeserializeObject<ProfileModel>(data);
        }

        public Task<ProfileModel> DeserializeObjectAsync(String data)
        {
            return Task.Factory.StartNew(() => { return JsonConvert.DeserializeObject<ProfileModel>(data); } );
        }

        public String SerializeObject(ProfileModel profile)
        {
            return JsonConvert.SerializeObject(profile);
        }
        public Task<String> SerializeObjectAsync(ProfileModel profile)
        {
            return Task.Factory.StartNew<String>(() => { return JsonConvert.SerializeObject(profile); });
        }
    }
}
