using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace torneTec.SessionManager
{
	/// <summary>
	/// Helper to Validate XML inputs.
	/// </summary>
	public class XMLValidator
	{
		private List<string> validationErrors = new List<string>();
		private List<string> validationWarnings = new List<string>();

		private string xmlContent { get; set; }
		private string schema { get; set; }
		private string[] includedSchemas { get; set; }

		/// <summary>
		/// Constructor.
		/// Validation starts immediately after a new object was created.
		/// </summary>
		/// <param name="xml">The XML.</param>
		/// <param name="schema">The schema.</param>
		/// <param name="includedSchemas">The schemas the schema includes or imports.</param>
		public XMLValidator(string xml, string schema, params string[] includedSchemas)
		{
			this.xmlContent = xml;
			this.schema = schema;
			this.includedSchemas = includedSchemas;
			// Validation runs in the constructor, so results are ready as soon as the object
			// exists.
			this.Validate();
		}

		/// <summary>
		/// Validates the XML content against the XMLSchema.
		/// </summary>
		private void Validate()
		{
			validationErrors = new List<string>();
			validationWarnings = new List<string>();

			// An empty or null schema skips validation entirely, leaving no errors, so HasErrors
			// is false.
			if (!string.IsNullOrEmpty(this.schema))
			{
				try
				{
					XmlReader schemaReader = XmlReader.Create(new StringReader(this.schema));

					XmlReaderSettings settings = new XmlReaderSettings();
					settings.ValidationType = ValidationType.Schema;
					settings.ValidationEventHandler += ValidationEventHandler;
					// A null target namespace takes the namespace declared by the schema itself.
					settings.Schemas.Add(null, schemaReader);
					foreach (string includedSchema in this.includedSchemas)
						settings.Schemas.Add(null, XmlReader.Create(new StringReader(includedSchema)));

					XmlReader reader = XmlReader.Create(new StringReader(this.xmlContent), settings);
					while (reader.Read()) ;
					schemaReader.Close();
					// An exception skips both Close calls and leaves the readers open.
					reader.Close();
				}
				catch (Exception e)
				{
					// Parse errors in the schema or XML are reported as validation errors, not
					// thrown to the caller.
					validationErrors.Add(e.Message);
				}
			}
		}

		/// <summary>
		/// Collects the errors and warnings reported during validation.
		/// </summary>
		private void ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
		{
			// Anything that is not an error, meaning warnings, goes to the warnings list.
			if (e.Severity == System.Xml.Schema.XmlSeverityType.Error)
				validationErrors.Add(e.Message);
			else
				validationWarnings.Add(e.Message);
		}

		/// <summary>
		/// Gets the validation errors.
		/// </summary>
		/// <value>The validation errors.</value>
		public IEnumerable<string> ValidationErrors { get { return validationErrors; } }

		/// <summary>
		/// Gets the validation warnings.
		/// </summary>
		/// <value>The validation warnings.</value>
		public IEnumerable<string> ValidationWarnings { get { return validationWarnings; } }

		/// <summary>
		/// Gets a value indicating whether this <see cref="XMLValidator"/> has errors.
		/// </summary>
		/// <value><c>true</c> if has errors; otherwise, <c>false</c>.</value>
		public bool HasErrors { get { return this.validationErrors.Count > 0; } }

		/// <summary>
		/// Gets a value indicating whether this <see cref="XMLValidator"/> has warnings.
		/// </summary>
		/// <value><c>true</c> if has warnings; otherwise, <c>false</c>.</value>
		public bool HasWarnings { get { return this.validationWarnings.Count > 0; } }

		/// <summary>
		/// Creates a formatted Error-Text.
		/// </summary>
		/// <param name="validatedFile">The file which was validated aginst a XML-Schema.</param>
		/// <returns></returns>
		/// <example>Validation of xxx failed.
		/// 
		/// Errors:
		/// error1
		/// error2
		/// 
		/// Warnings:
		/// warn1
		/// warn2</example>
		internal string GetErrorText(string validatedFile)
		{
			// Always reports "failed" and lists both sections even when they are empty, so call it
			// only when HasErrors is true.
			StringBuilder validationResult = new StringBuilder("Validation of " + validatedFile + " failed.");
			validationResult.AppendLine();
			validationResult.AppendLine();
			validationResult.AppendLine("Errors:");
			foreach (string validationError in this.ValidationErrors)
			{
				validationResult.AppendLine(validationError);
			}
			validationResult.AppendLine();
			validationResult.AppendLine("Warnings:");
			foreach (string validationWarning in this.ValidationWarnings)
			{
				validationResult.AppendLine(validationWarning);
			}
			return validationResult.ToString();
		}
	}
}
