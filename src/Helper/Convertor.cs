/*
 * Static helpers turn LitJson values into numbers, booleans, strings and timestamps by parsing
 * their ToString text, plus date and host-name string utilities; each parse throws when the text
 * does not fit the target type.
 */
using UnityEngine;
using System.Globalization;
using LitJson;



namespace Helper{
	// convertor object
	public class Convertor{
		public Convertor(){

		}

		public static long JSONData2Long(JsonData jsonData)
		{
			// Goes through the value's text, so a JSON number 42 parses from "42", while a
			// non-numeric value throws.
			return long.Parse (jsonData.ToString ());
		}

		public static int JSONData2Int(JsonData jsonData)
		{
			return int.Parse (jsonData.ToString ());
		}

		public static double JSONData2Double(JsonData jsonData)
		{
			return double.Parse (jsonData.ToString ());
		}

		public static float JSONData2Float(JsonData jsonData)
		{
			return float.Parse (jsonData.ToString ());
		}

		public static bool JSONData2Boolean(JsonData jsonData)
		{
			return bool.Parse (jsonData.ToString ());
		}

		public static string JSONData2String(JsonData jsonData)
		{
			return jsonData.ToString ();
		}

		public static string JSONData2DateTimeString(JsonData jsonData)
		{
			// Round-trips through DateTime, so only text in exactly yyyy-MM-dd HH:mm:ss form
			// passes; the result keeps that layout.
			return System.DateTime.ParseExact (jsonData.ToString (), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).ToString ("yyyy-MM-dd HH:mm:ss");
		}

		public static System.DateTime String2DateTime(string dateTimeString)
		{
			return System.DateTime.ParseExact (dateTimeString, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		public static string DateTime2String(System.DateTime dateTime)
		{
			return dateTime.ToString ("yyyy-MM-dd HH:mm:ss");
		}

		public static string replace(string inputString, string oldValue, string newValue)
		{
			return inputString.Replace(oldValue, newValue);
		}

		public static string getHostName(string inputURI)
		{
			inputURI = inputURI.Replace ("http://", System.String.Empty);
			inputURI = inputURI.Replace ("https://", System.String.Empty);
			int slashIndex = inputURI.IndexOf ("/");
			if (slashIndex >= 0) {
				inputURI = inputURI.Substring (0, slashIndex);
			}
			return inputURI;
		}
	}
}
