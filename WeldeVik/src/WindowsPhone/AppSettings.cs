/*
 * Reads an XML resource, found by formatting FxConstants.AppConfigFile with the given namespace,
 * and adds each child element's name and value attributes to this dictionary. Duplicate names make
 * Add throw, and a missing attribute throws when Value is read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System;
namespace WeldeVik.WindowsPhone {
    /// <summary>
    /// Provides settings configurations from App.config
    /// </summary>
    sealed class AppSettings : Dictionary<string, string>, NewsFramework.IAppSettings {
        public AppSettings(string namespaceMainPage) {
            var streamInfo = Application.GetResourceStream(new Uri(NewsFramework.FxConstants.AppConfigFile.FormatWith(namespaceMainPage), UriKind.Relative));

            using (var reader = new System.IO.StreamReader(streamInfo.Stream)) {
                XElement root = XElement.Load(reader);

                foreach (var element in root.Elements()) {
                    Add(
                        element.Attribute("name").Value,
                        element.Attribute("value").Value
                    );
                }
            }
        }
    }
}
