using UnityEngine;
using System.Collections;

public class fwLang{
	
	static Hashtable LangSections = null;
	
	private static string mLangue;

	public static string GetName() { return "Lang";}
	public static string GetVersion() { return "v1.0"; }
	public static string GetDate() { return "04-03-2012"; }

	// appelé depuis Main Init
	public static void Init(){
		
		// charger le fichier
        TextAsset datafile =  Resources.Load("IniFile/lang",typeof(TextAsset)) as TextAsset;
		
		if( datafile == null ){ 
			Debug.LogError("ERROR Lang not specified in Main !!!"); return;
		}		

        // Each section of the file becomes one language, keyed by its bracket name, holding its
        // own table of ID to text.
        LangSections = IniFileToHastable( datafile );

        // Only logs gaps between languages; loading goes on whatever it finds.
        checkLang();

        // The language starts as FR, so a file without a [FR] section leaves mLangue unset and
        // getString answers "Error" until setLang names a section.
        setLang("FR");
    }
	
	// verifie que chaque ID de chaque section existe dans les autres sections
	public static bool checkLang(){
		if( LangSections == null ){
			return false;
		}
		foreach (DictionaryEntry entry in LangSections) {
			Hashtable hashCurrent = entry.Value as Hashtable;
			
			// chercher parmis toutes les autre sections
			
			foreach (DictionaryEntry entry2 in LangSections) {
				Hashtable hashOther = entry2.Value as Hashtable;
				
				// Compares the keys as objects, so two sections are told apart by reference, not
				// by text.
				if( entry.Key != entry2.Key ){
				
					foreach (DictionaryEntry entry_current in hashCurrent) {	
						if( !hashOther.ContainsKey( entry_current.Key ) ){
                            Debug.LogError("Check Lang Error - ID \"" + entry_current.Key + "\" in lang \"" + entry.Key + "\" is not found in lang \"" + entry2.Key + "\"");
						}
					}
				
				}				
				
			}
		}		
		return true;
	}
	
	// retourne la langue avec laquelle on travail
	public static string getLang(){
		return mLangue;
	}
	
	// changer la langue avec laquelle on travail
	public static void setLang( string lang){
		
		if( LangSections == null ){
			return;
		}
		
		if( !LangSections.ContainsKey( lang ) ){
			Debug.LogError("Lang Error. Lang: \"" + lang + "\" inconue !!! Verifier le fichier de langue.");
			return;
		}
		
		mLangue = lang;
		
	}
	
	// retourne la String demandee dans la langue choisie
	public static string getString( string sentenceID){
		
		if( LangSections == null || mLangue == null ){
			return "Error";
		}
		
		string ret;
		
		// mLangue names a loaded section, since setLang sets only those.
		Hashtable hash = LangSections[mLangue] as Hashtable;
		
		if( !hash.ContainsKey( sentenceID ) ){			
			Debug.LogError("Lang Error. ID: \"" + sentenceID + "\" introuvable dans la langue \"" + mLangue + "\"" );
			return string.Empty;			
		}
		
		ret = hash[ sentenceID ] as string;
		
		// A # in the file stands for a line break and a $ for a space, so text can span lines and
		// keep its edge spaces through removeSpace.
		ret = ret.Replace("#","\n");	// retour a la ligne
		
		ret = ret.Replace("$"," ");		// espace
				
		return ret;
	}
	
		
	public static Hashtable IniFileToHastable( TextAsset txtFile ){
		const char eol = '\n';
		
		string[] lines = txtFile.text.Split(eol);
			
		
		Hashtable returnSection = new Hashtable();
		int i = 0;	
		Hashtable currentSection = null;
		
		for (i = 0; i < lines.Length; i++) {
			string line = lines[i];
			
			if( isNewSection( line ) ){				
				string section = getNewSection( line );
				currentSection = new Hashtable();
				// A repeated section name throws here, since Hashtable.Add refuses duplicate keys.
				returnSection.Add( section ,currentSection);
				continue;
			}
			
			// A line with no "=" or with more than one is skipped, so values cannot hold "=".
			string[] val = line.Split("="[0]);
			
			if (val.Length == 2) {
				
				string str1 = removeSpace(val[0]);
				string str2 = removeSpace(val[1]);
				
				// Pairs before the first section header are dropped.
				if(currentSection!=null){
					// A repeated ID within one section throws here.
					currentSection.Add( str1 , str2 );
				}	
			}
		}
		
		return returnSection;
	}	
	
	private static bool isNewSection( string line ){
		
		// A header needs at least one character between the brackets, e.g. "[FR]" has length 4;
		// "[F]" is never a section.
		if( line.Length <= 3 ){
			return false;
		}		
				
		if( line[0] == '[' ){
			for( int i= 1; i<line.Length; i++ ){
				
				// The closing bracket only counts from index 3 on, so "[FR]x" is still a header
				// and getNewSection returns "FR".
				if( i > 2 && line[i] == ']' ){
					return true;
				}
			}
		}
	
		return false;
		
	}
	
	private static string getNewSection( string line ){
		
		string sSection = string.Empty;
			
		for( int i= 1; i<line.Length; i++ ){
			
			if( line[i] == ']' ){
				return sSection;	
			}
				
			sSection += line[i];
		}		
		
		return string.Empty;		
	}
	
	
	
	/// <summary>
	/// Trims only plain spaces, not tabs or a trailing '\r' from CRLF files. The right pass builds
	/// ret2 reversed, then ret3 turns it back.
	/// </summary>
	private static string removeSpace(string str){
		string ret = string.Empty;
		string ret2 = string.Empty;
		string ret3 = string.Empty;
			
		// remove space at left	
		int i;
		bool start = false;
		for( i = 0; i<str.Length; i++ ){
			if( str[i] != ' ' ){
				ret += str[i];
				start = true;
			}else if( start ){
				ret += str[i];
			}			
		}	
		if( !start ){
			ret = str;
		}
				
		// remove space at right	
		start = false;
		for( i = ret.Length-1; i>=0; i-- ){
			if( ret[i] != ' ' ){
				ret2 += ret[i];
				start = true;
			}else if( start ){
				ret2 += ret[i];
			}			
		}	
		if( !start ){
			ret3 = ret;
		}
			
		else{
			ret3 = string.Empty;
			for( i = ret2.Length-1; i>=0; i-- ){
				ret3 += ret2[i];
			}			
		}
	
		return ret3;	
	}
		
}
