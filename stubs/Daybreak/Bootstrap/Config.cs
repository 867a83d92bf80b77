// Stand-in for the maker's shared library: the setup config that the server hands out as JSON.
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace Daybreak.Bootstrap.Models
{
    public class Config
    {
        public int Gestalt { get; set; }
        public List<Application> Applications { get; set; } = new List<Application>();
        public List<Redistributable> Redistributables { get; set; } = new List<Redistributable>();
        public long TotalInstallSize { get; set; }
        public long RequiredDiskSpace { get; set; }

        /// <summary>
        /// Every application's files, then every redistributable, in config order.
        /// </summary>
        [JsonIgnore]
        public List<ISetupFile> RequiredFiles
        {
            get { return Applications.SelectMany(app => app.Files).Cast<ISetupFile>().Concat(Redistributables).ToList(); }
        }

        [JsonIgnore]
        public long TotalDownloadSize
        {
            get { return RequiredFiles.Sum(file => file.FileSize); }
        }

        /// <summary>
        /// Reads a config with camelCase names; throws on JSON it cannot read.
        /// </summary>
        public static Config FromJson(string json)
        {
            var settings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };
            return JsonConvert.DeserializeObject<Config>(json, settings);
        }
    }
}
