// Stand-in for the third-party "DateInput" date picker script that the pages call but the repository lacks.
// Own small replacement, called functions only: DateInput(name, required, format[, initial]) writes, where it is
// called, a month list <name>_Month_ID, a day list <name>_Day_ID, a year box <name>_Year_ID and a hidden field
// <name> that is posted and holds the chosen date in the given format (e.g. 'MM-DD-YYYY'). With no initial value
// the field starts on today's date when required, else empty.
function DateInput(name, required, format, initial) {
	var order = format.split(/[^A-Za-z]+/), sep = (format.match(/[^A-Za-z]/) || ['-'])[0];
	var m = '', d = '', y = '';
	if (initial) {
		var parts = String(initial).split(/[^0-9]+/);
		for (var i = 0; i < order.length; i++) {
			var v = parseInt(parts[i], 10);
			if (isNaN(v)) continue;
			if (order[i].charAt(0) == 'M') m = v; else if (order[i].charAt(0) == 'D') d = v; else y = v;
		}
	} else if (required) {
		var t = new Date();
		m = t.getMonth() + 1; d = t.getDate(); y = t.getFullYear();
	}
	var months = ['January','February','March','April','May','June','July','August','September','October','November','December'];
	var ch = "DateInput_Set('" + name + "','" + format + "')";
	var h = '<select name="' + name + '_Month_ID" id="' + name + '_Month_ID" onchange="' + ch + '">';
	for (var i = 1; i <= 12; i++) h += '<option value="' + i + '"' + (i == m ? ' selected' : '') + '>' + months[i - 1] + '</option>';
	h += '</select><select name="' + name + '_Day_ID" id="' + name + '_Day_ID" onchange="' + ch + '">';
	for (var i = 1; i <= 31; i++) h += '<option value="' + i + '"' + (i == d ? ' selected' : '') + '>' + i + '</option>';
	h += '</select><input type="text" size="4" maxlength="4" name="' + name + '_Year_ID" id="' + name + '_Year_ID" value="' + y + '" onchange="' + ch + '" onkeyup="' + ch + '">';
	h += '<input type="hidden" name="' + name + '" id="' + name + '" value="">';
	document.write(h);
	if (m === '') { DateInput_El(name + '_Month_ID').selectedIndex = -1; DateInput_El(name + '_Day_ID').selectedIndex = -1; }
	else DateInput_Set(name, format);
}

function DateInput_El(id) { return document.getElementById(id); }

// Writes the lists' date into the hidden field in the format, padded (MM, DD, YYYY), or empties it while incomplete.
function DateInput_Set(name, format) {
	var ms = DateInput_El(name + '_Month_ID'), ds = DateInput_El(name + '_Day_ID'), y = DateInput_El(name + '_Year_ID').value;
	var out = DateInput_El(name);
	if (ms.selectedIndex < 0 || ds.selectedIndex < 0 || !/^[0-9]{4}$/.test(y)) { out.value = ''; return; }
	var m = ms.selectedIndex + 1, d = ds.selectedIndex + 1;
	var last = new Date(parseInt(y, 10), m, 0).getDate();
	if (d > last) { d = last; ds.selectedIndex = d - 1; }
	out.value = format.replace(/Y+/, y).replace(/M+/, (m < 10 ? '0' : '') + m).replace(/D+/, (d < 10 ? '0' : '') + d);
}
