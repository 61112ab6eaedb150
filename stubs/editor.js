// Stand-in for the third-party rich-text editor script (the EDITOR class and rtoStore()) that the pages call but
// the repository lacks. Own small replacement, called functions only: new EDITOR(width, bgcolor, height) and
// editor.create(html) write, where they are called, an editable box holding html and a hidden field richEdit<n>
// (n = 0, 1, ... in the order the editors are created) that is posted with the form; rtoStore() copies every box's
// HTML into its field (the pages call it when they submit).
var EDITOR_list = [];

function EDITOR(width, bgcolor, height) {
	this.width = width;
	this.bgcolor = bgcolor;
	this.height = height;
	this.index = EDITOR_list.length;
	EDITOR_list.push(this);
}

EDITOR.prototype.create = function (html) {
	var n = 'richEdit' + this.index;
	document.write('<div id="' + n + '_area" contenteditable="true" style="width:' + this.width + 'px;height:' + this.height +
		'px;overflow:auto;border:1px solid gray;background:' + this.bgcolor + '"></div><input type="hidden" name="' + n + '" id="' + n + '">');
	var area = document.getElementById(n + '_area');
	area.innerHTML = html || '';
	area.oninput = rtoStore;
	rtoStore();
};

function rtoStore() {
	for (var i = 0; i < EDITOR_list.length; i++) {
		var n = 'richEdit' + i;
		document.getElementById(n).value = document.getElementById(n + '_area').innerHTML;
	}
	return true;
}
